/*
 * Loads each level and walks its task list. It checks which vehicles and level children are shown
 * and where they start, which vehicle the input, camera and minimap follow, and which rigidbodies
 * are frozen. Tasks advance when taskComplete is set and the scene is stepped, either through
 * CompleteTask or through the trigger and collision messages that parking spots and vehicles
 * receive. Later tests cover completing a level: the unlock count in PlayerPrefs, time and stars
 * on the complete screen, the ad shown, and the rate prompt holding back the complete screen at
 * levels 3 and 7.
 */
using System.Linq;
using EVP;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void Level4StartsWithTheCraneDrivenToItsSpot()
    {
        GameScene scene = TestScene.Start(4);
        LevelController levelController = scene.levelController;
        // Level 4 opens on crane operation, with the crane driven under the follow camera, the car
        // shown and the dump truck hidden.
        Assert.Equal(Task.CraneOperate, scene.CurrentTask());
        Assert.True(levelController.m_Crusher.activeSelf && scene.crane.activeSelf && levelController.m_Car.activeSelf);
        Assert.False(scene.dumper.activeSelf);
        Assert.True(scene.vehicleUI.activeSelf);
        Assert.False(scene.craneUI.activeSelf);
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, scene.camera.GetComponent<VehicleCameraController>().mode);
        // The crane is driven even though the plain vehicle UI is up and the crane UI is not yet.
        Assert.Same(scene.crane, scene.Driven().gameObject);
        Assert.True(levelController.m_level.CraneParking.activeSelf);
        Assert.True(levelController.m_level.CraneParking.GetComponent<bl_MiniMapItem>().isIconShown);
    }

    /// <summary>
    /// shown marks crusher, crane, car and dumper in that order; level 5's 1011 means every vehicle
    /// except the crane is shown.
    /// </summary>
    [Theory]
    [InlineData(1, "CrusherMove", "1001")]
    [InlineData(2, "DumperMove", "1001")]
    [InlineData(3, "CarMove", "1010")]
    [InlineData(4, "CraneOperate", "1110")]
    [InlineData(5, "CrusherCrush DumperMove", "1011")]
    [InlineData(6, "CarMove CraneOperate CrusherCrush", "1111")]
    [InlineData(7, "CraneOperate CrusherCrush DumperMove", "1111")]
    [InlineData(8, "CrusherMove", "1000")]
    [InlineData(9, "CrusherMove", "1000")]
    [InlineData(10, "CarMove CraneOperate CrusherCrush DumperMove", "1111")]
    public void EachLevelShowsItsOwnChildTasksAndVehicles(int levelNumber, string tasks, string shown)
    {
        GameScene scene = TestScene.Start(levelNumber);
        LevelController levelController = scene.levelController;
        for (int i = 0; i < 10; i++)
        {
            // Only the level's own child among the first ten under levelObject is active.
            Assert.Equal(i == levelNumber - 1, scene.levelObject.transform.GetChild(i).gameObject.activeSelf);
        }
        // Every level's task list ends with none, which CurrentTask reads once all real tasks are
        // done.
        Assert.Equal(tasks + " none", string.Join(" ", levelController.m_level.m_Tasks));
        Assert.Equal(0, levelController.m_level.currentTaskNo);
        Transform level = scene.levelObject.transform.GetChild(levelNumber - 1);
        // The level child's first four children are the start spots in this same order.
        GameObject[] vehicles = { levelController.m_Crusher, levelController.m_Crane, levelController.m_Car, levelController.m_Dumper };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(shown[i] == '1', vehicles[i].activeSelf);
            // A first crane or crush task moves the car on to the crane's spot or the tray.
            if (i != 2 || scene.CurrentTask() == Task.CarMove)
            {
                Assert.True(vehicles[i].transform.position == level.GetChild(i).position);
            }
        }
    }

    [Fact]
    public void Level10RunsItsTasksInTurnWithTheWreckOfTheDrivenCar()
    {
        GameScene scene = TestScene.Start(10);
        LevelController levelController = scene.levelController;
        GameObject drivenCar = levelController.m_Car;
        // The fourth character of the car's name minus '1' gives its index under carParent, so '2'
        // gives 1.
        int carIndex = drivenCar.name[3] - '1';
        Assert.Same(drivenCar, scene.Driven().gameObject);
        Assert.Same(drivenCar.transform, scene.camera.GetComponent<VehicleCameraController>().target);
        Assert.False(TestScene.IsFrozen(drivenCar));
        Assert.True(TestScene.IsFrozen(levelController.m_Crusher) && TestScene.IsFrozen(scene.dumper));
        Assert.False(scene.soundManager.achievementSound.isPlaying);

        // Parking the car completes the car move. The driven car is hidden, and the carParent
        // child with the same index is shown at the crane spot in its place.
        TestScene.Send(levelController.m_level.CarParking, "OnTriggerStay", drivenCar);
        GameScene.Run(0.06f);
        Assert.Equal(Task.CraneOperate, scene.CurrentTask());
        Assert.True(scene.soundManager.achievementSound.isPlaying);
        Assert.False(drivenCar.activeSelf);
        Assert.Same(scene.carParent.transform.GetChild(carIndex).gameObject, levelController.m_Car);
        Assert.True(levelController.m_Car.activeSelf);
        Assert.True(levelController.m_Car.transform.position == levelController.m_level.CraneParking.transform.position);
        // During crane work the crane UI replaces the vehicle UI, the camera orbits the crane's
        // look-at point and the minimap follows the crane.
        Assert.True(scene.craneUI.activeSelf && !scene.vehicleUI.activeSelf);
        Assert.Equal(VehicleCameraController.Mode.MouseOrbit, scene.camera.GetComponent<VehicleCameraController>().mode);
        Assert.Same(scene.crane, scene.minimap.GetComponent<bl_MiniMap>().m_Target);
        Assert.Same(scene.crane.GetComponent<VehicleViewConfig>().lookAtPoint, scene.camera.GetComponent<VehicleCameraController>().target);
        Assert.False(TestScene.IsFrozen(levelController.m_Car));
        Assert.True(TestScene.IsFrozen(scene.dumper));

        // Level 10 crushes in the second crusher and links the car and that crusher to each other.
        scene.CompleteTask();
        Assert.Equal(Task.CrusherCrush, scene.CurrentTask());
        Assert.Same(scene.crushers[1], levelController.m_Crusher);
        Assert.Same(levelController.m_Car, scene.crushers[1].GetComponent<CrusherController>().car);
        Assert.Same(scene.crushers[1], levelController.m_Car.GetComponent<VehicleDamage>().m_crusher);
        Assert.True(scene.crusherUI.activeSelf && !scene.craneUI.activeSelf);

        // A turned-round dump truck whose view settings have no look-at point: the camera aims at the truck.
        scene.dumper.GetComponent<VehicleViewConfig>().lookAtPoint = null;
        scene.dumper.transform.rotation = Quaternion.Euler(new Vector3(0f, 200f, 0f));
        // With no look-at point, the camera targets the truck's own transform; the truck is
        // unfrozen while the crusher and car are frozen.
        scene.CompleteTask();
        Assert.Equal(Task.DumperMove, scene.CurrentTask());
        Assert.Same(scene.dumper.transform, scene.camera.GetComponent<VehicleCameraController>().target);
        Assert.Same(scene.dumper, scene.Driven().gameObject);
        Assert.True(levelController.m_level.DumperParking.activeSelf);
        Assert.False(TestScene.IsFrozen(scene.dumper));
        Assert.True(TestScene.IsFrozen(scene.crushers[1]) && TestScene.IsFrozen(levelController.m_Car));

        // After the last task every vehicle UI and the minimap are hidden and nothing is driven.
        scene.CompleteTask();
        Assert.Equal(Task.none, scene.CurrentTask());
        Assert.False(scene.vehicleUI.activeSelf || scene.crusherUI.activeSelf || scene.craneUI.activeSelf || scene.minimapCanvas.activeSelf);
        Assert.Null(scene.Driven());
    }

    [Fact]
    public void Level9DrivesTheTrailerCrusherThroughItsCab()
    {
        GameScene scene = TestScene.Start(9);
        // At level 9 the Cab child of the second movable crusher is driven and tracked by the
        // minimap.
        GameObject cab = scene.moveableCrushers[1].Child("Cab");
        Assert.Same(cab, scene.Driven().gameObject);
        Assert.Same(cab, scene.minimap.GetComponent<bl_MiniMap>().m_Target);
        Assert.False(TestScene.IsFrozen(scene.moveableCrushers[1]));
    }

    [Fact]
    public void CompletingALevelUnlocksTheNextAndShowsTimeAndStars()
    {
        GameScene scene = TestScene.Start(1);
        // 125 s reads as 2 : 5, minutes then seconds without a leading zero.
        Time.timeSinceLevelLoad = 125f;
        scene.CompleteTask();
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.True(scene.soundManager.levelCompleteSound.isPlaying);
        Assert.Contains("show " + MoPubAds._interstitialOnSelectionId, MoPubAds.calls);
        Assert.True(scene.levelCompleteScreen.activeSelf);
        Assert.Equal("2 : 5", scene.levelCompleteTime.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        // With no hits recorded, all three stars are lit and one ad is shown.
        Assert.All(scene.stars, star => Assert.True(star.activeSelf));
        Assert.Equal(1, MoPubAds.calls.Count(call => call.StartsWith("show")));
    }

    [Fact]
    public void UnlockedLevelsNeverFall()
    {
        GameScene scene = TestScene.Start(2);
        // Completing level 2 would unlock 3, which is below the stored 9, so the stored value
        // stays.
        PlayerPrefs.SetInt("LevelsUnlocked", 9);
        scene.CompleteTask();
        Assert.Equal(9, PlayerPrefs.GetInt("LevelsUnlocked"));
    }

    [Fact]
    public void TheLastLevelShowsOnlyItsOwnScreen()
    {
        GameScene scene = TestScene.Start(10);
        // Level 10 has four tasks; finishing them unlocks 11 and shows only the last-level screen,
        // with no stars lit.
        for (int i = 0; i < 4; i++)
        {
            scene.CompleteTask();
        }
        Assert.Equal(11, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.True(scene.lastLevelCompleteScreen.activeSelf);
        Assert.False(scene.levelCompleteScreen.activeSelf || scene.pauseScreen.activeSelf || scene.rateUsScreen.activeSelf);
        Assert.All(scene.stars, star => Assert.False(star.activeSelf));
    }

    [Fact]
    public void Level3HoldsCompletionUntilTheRatePromptIsDismissed()
    {
        GameScene scene = TestScene.Start(3);
        // Completion at level 3 raises the rate prompt and stops time instead of showing the
        // complete screen; after it is dismissed and the scene is stepped, the complete screen
        // shows and time runs again.
        scene.CompleteTask();
        Assert.True(scene.rateUsScreen.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(scene.levelCompleteScreen.activeSelf);
        scene.gameManager.RateUsDismiss();
        GameScene.Run(0.04f);
        Assert.False(scene.rateUsScreen.activeSelf);
        Assert.True(scene.levelCompleteScreen.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void Level7PromptsOnlyWhileNotRated(bool hasRated, bool shouldPrompt)
    {
        GameScene scene = TestScene.Start(7);
        if (hasRated)
        {
            PlayerPrefs.SetInt("RateUs", 1);
        }
        // Level 7 has three tasks, so the third completion ends the level.
        for (int i = 0; i < 3; i++)
        {
            scene.CompleteTask();
        }
        Assert.Equal(shouldPrompt, scene.rateUsScreen.activeSelf);
        Assert.Equal(!shouldPrompt, scene.levelCompleteScreen.activeSelf);
    }

    [Fact]
    public void ParkingSpotsCompleteOnlyForTheirOwnStoppedVehicle()
    {
        GameScene scene = TestScene.Start(1);
        GameObject truck = scene.levelController.m_Crusher;
        GameObject spot = scene.levelController.m_level.CrusherParking;
        // An x speed of 0.5 is too fast to count as parked and 0.4 is slow enough, and a different
        // vehicle in the spot never counts. Completing removes the CrusherParked component from
        // the spot.
        truck.GetComponent<Rigidbody>().velocity = new Vector3(0.5f, 0f, 0f);
        TestScene.Send(spot, "OnTriggerStay", truck);
        TestScene.Send(spot, "OnTriggerStay", scene.dumper);
        Assert.False(scene.levelController.taskComplete);
        truck.GetComponent<Rigidbody>().velocity = new Vector3(0.4f, 0f, 0f);
        TestScene.Send(spot, "OnTriggerStay", truck);
        Assert.True(scene.levelController.taskComplete);
        Assert.Null(spot.GetComponent<CrusherParked>());

        scene = TestScene.Start(3);
        GameObject car = scene.levelController.m_Car;
        // The car spot needs the car still: at 0.5 the task stays, and at zero speed the level's
        // one task ends.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0.5f, 0f, 0f);
        TestScene.Send(scene.levelController.m_level.CarParking, "OnTriggerStay", car);
        GameScene.Run(0.06f);
        Assert.Equal(Task.CarMove, scene.CurrentTask());
        car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        TestScene.Send(scene.levelController.m_level.CarParking, "OnTriggerStay", car);
        GameScene.Run(0.06f);
        Assert.Equal(Task.none, scene.CurrentTask());
    }

    [Fact]
    public void TheDumpTruckParksInItsSpot()
    {
        GameScene scene = TestScene.Start(2);
        // Only the dump truck completes its spot; the crusher truck inside it does not.
        TestScene.Send(scene.levelController.m_level.DumperParking, "OnTriggerStay", scene.levelController.m_Crusher);
        Assert.False(scene.levelController.taskComplete);
        TestScene.Send(scene.levelController.m_level.DumperParking, "OnTriggerStay", scene.dumper);
        GameScene.Run(0.06f);
        Assert.Equal(Task.none, scene.CurrentTask());
    }

    [Fact]
    public void HitsByTheDrivenVehicleCostAStarWhereTheLevelChecks()
    {
        GameScene scene = TestScene.Start(1);
        // Hitting ground-tagged objects, or a vehicle that is not driven hitting the rails, costs
        // no star; the driven truck hitting the dump truck does, leaving two of three stars.
        GameObject ground = GameScene.Make("Ground", tag: "Ground");
        TestScene.Send(scene.levelController.m_Crusher, "OnCollisionEnter", ground);
        TestScene.Send(scene.dumper, "OnCollisionEnter", scene.rails);
        Assert.False(scene.starController.hasHit);
        TestScene.Send(scene.levelController.m_Crusher, "OnCollisionEnter", scene.dumper);
        Assert.True(scene.starController.hasHit);
        scene.CompleteTask();
        Assert.Equal(new[] { true, true, false }, scene.stars.Select(star => star.activeSelf));

        scene = TestScene.Start(8);
        // At level 8 the driven crusher hitting the rails still leaves all three stars.
        TestScene.Send(scene.levelController.m_Crusher, "OnCollisionEnter", scene.rails);
        scene.CompleteTask();
        Assert.All(scene.stars, star => Assert.True(star.activeSelf));
    }

    [Fact]
    public void TheCraneMayTouchCarsAndTheTrayWithoutAHit()
    {
        GameScene scene = TestScene.Start(7);
        // The crane touching a car or the crusher's TrayArea is not a hit; touching the dump truck
        // is.
        TestScene.Send(scene.crane, "OnCollisionEnter", scene.levelController.m_Car);
        TestScene.Send(scene.crane, "OnCollisionEnter", scene.crushers[0].Child("TrayArea"));
        Assert.False(scene.starController.hasHit);
        TestScene.Send(scene.crane, "OnCollisionEnter", scene.dumper);
        Assert.True(scene.starController.hasHit);
    }

    [Fact]
    public void ChangeCameraOrbitsOrFollows()
    {
        GameScene scene = TestScene.Start(1);
        VehicleCameraController cameraController = scene.camera.GetComponent<VehicleCameraController>();
        // true switches the camera to orbit and false back to smooth follow.
        scene.levelController.changeCamera(true);
        Assert.Equal(VehicleCameraController.Mode.MouseOrbit, cameraController.mode);
        scene.levelController.changeCamera(false);
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, cameraController.mode);
    }
}
