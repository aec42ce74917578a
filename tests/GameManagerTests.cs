/*
 * Checks the game manager's screens, pause state, steering mode, rate prompt and navigation. Each
 * test calls the manager's methods directly, as the UI buttons would. It then observes the state
 * those calls leave behind: screen objects, time scale, sound mutes, and the recorded ad calls,
 * opened URLs and requested scenes. TestScene.Start clears those records and the saved prefs
 * first, so counts in each test begin at zero.
 */
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameManagerTests
{
    /// <summary>
    /// Active flags in a fixed order: pause, rate-us, level complete, last level complete; every
    /// expected array below lists the screens in this order.
    /// </summary>
    private static bool[] Shown(GameScene scene)
    {
        return new[] { scene.pauseScreen, scene.rateUsScreen, scene.levelCompleteScreen, scene.lastLevelCompleteScreen }.Select(s => s.activeSelf).ToArray();
    }

    [Fact]
    public void PauseOnceThenResume()
    {
        GameScene scene = TestScene.Start(1);
        scene.levelCompleteScreen.SetActive(true);
        // A second Pause must not show the interstitial again, and the already open level-complete
        // screen is hidden in favour of the pause screen.
        scene.gameManager.Pause();
        scene.gameManager.Pause();
        Assert.Equal(1, MoPubAds.calls.Count(call => call == "show " + MoPubAds._interstitialOnSelectionId));
        Assert.True(scene.soundManager.achievementSound.mute && scene.soundManager.carCrusherSound.mute);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { true, false, false, false }, Shown(scene));
        scene.gameManager.Resume();
        Assert.Equal(1f, Time.timeScale);
        // Resume restores full speed and unmutes all sounds, checked here on two sounds other than
        // the two checked as muted above.
        Assert.False(scene.soundManager.levelCompleteSound.mute || scene.soundManager.craneOperateSound.mute);
        Assert.Equal(new[] { false, false, false, false }, Shown(scene));
    }

    [Fact]
    public void ResumeDoesNothingWhenNotPaused()
    {
        GameScene scene = TestScene.Start(1);
        // The rate prompt stops time without counting as a pause, so Resume leaves time at zero
        // and the prompt up.
        scene.gameManager.RateUsScreen();
        scene.gameManager.Resume();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(scene.rateUsScreen.activeSelf);
    }

    [Fact]
    public void TheChosenSteeringModeReachesTheNextVehicle()
    {
        GameScene scene = TestScene.Start(10);
        Assert.True(scene.steeringControls[0].activeSelf && !scene.steeringControls[1].activeSelf);
        scene.gameManager.Pause();
        // Choosing a mode from the pause screen also resumes. The mode is kept in a static field
        // and reaches the next vehicle's controls when level 10's car move completes.
        scene.gameManager.SetSteeringMode(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(scene.pauseScreen.activeSelf);
        Assert.Equal(1, GameManager.CurrentSteeringMode);
        scene.CompleteTask();
        Assert.True(scene.steeringControls[1].activeSelf && !scene.steeringControls[0].activeSelf);
    }

    [Fact]
    public void PressesDriveTheVehicleAndANewVehicleStartsWithNoneHeld()
    {
        GameScene scene = TestScene.Start(10);
        MyVehicleController controls = scene.vehicleManager.GetComponent<MyVehicleController>();
        VehicleController car = scene.Driven();
        // Left steer with throttle gives steer -1, throttle 1, brake 0.
        controls.SteerLeftPressed(true);
        controls.AcceleratePressed(true);
        GameScene.Run(0.02f);
        Assert.Equal(new[] { -1f, 1f, 0f }, new[] { car.steerInput, car.throttleInput, car.brakeInput });
        // With left and right both held, steering cancels to 0; releasing throttle and pressing
        // brake gives throttle 0 and brake 1.
        controls.SteerRightPressed(true);
        controls.AcceleratePressed(false);
        controls.BrakePressed(true);
        GameScene.Run(0.02f);
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { car.steerInput, car.throttleInput, car.brakeInput });
        // Right stays held, yet the crane that takes over starts with all three inputs at 0, so
        // held presses do not carry over to a new vehicle.
        controls.SteerLeftPressed(false);
        scene.CompleteTask();
        VehicleController crane = scene.Driven();
        Assert.Same(scene.crane, crane.gameObject);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { crane.steerInput, crane.throttleInput, crane.brakeInput });
    }

    [Fact]
    public void ScreensLockOverlayAndHide()
    {
        GameScene scene = TestScene.Start(1);
        GameManager gameManager = scene.gameManager;
        // Locking a screen shows it alone; SetActiveScreen adds one on top; DeactiveScreen hides
        // just the one named; locking none hides all four.
        gameManager.LockScreens(GameManager.ScreenName.RateUsScreen);
        Assert.Equal(new[] { false, true, false, false }, Shown(scene));
        gameManager.SetActiveScreen(GameManager.ScreenName.LastLevelCompleteScreen);
        Assert.Equal(new[] { false, true, false, true }, Shown(scene));
        gameManager.DeactiveScreen(GameManager.ScreenName.RateUsScreen);
        Assert.Equal(new[] { false, false, false, true }, Shown(scene));
        gameManager.LockScreens(GameManager.ScreenName.none);
        Assert.Equal(new[] { false, false, false, false }, Shown(scene));
    }

    [Fact]
    public void TheRatePromptOverlaysAndLikingItOpensTheStorePage()
    {
        GameScene scene = TestScene.Start(1);
        GameManager gameManager = scene.gameManager;
        gameManager.Pause();
        // Set by hand so the test can check that dismissing clears it.
        gameManager.isRateUsActive = true;
        gameManager.RateUsScreen();
        // The prompt opens over the pause screen rather than replacing it.
        Assert.Equal(new[] { true, true, false, false }, Shown(scene));
        gameManager.RateUsDismiss();
        Assert.False(scene.rateUsScreen.activeSelf || gameManager.isRateUsActive);
        // Dismissing opens no URL, while liking opens exactly one and saves the RateUs key.
        Assert.Empty(Application.openedURLs);
        gameManager.RateUsScreen();
        gameManager.RateUsLikeIt();
        Assert.False(scene.rateUsScreen.activeSelf);
        Assert.Single(Application.openedURLs);
        Assert.True(PlayerPrefs.HasKey("RateUs"));
    }

    [Fact]
    public void NavigationAsksForTheRightScenesAndStorePages()
    {
        GameScene scene = TestScene.Start(4);
        GameManager gameManager = scene.gameManager;
        gameManager.Pause();
        // Leaving from pause must first restore the time scale to 1.
        gameManager.GotoMainMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenu", SceneManager.requestedScene.name);
        gameManager.Restart();
        Assert.Equal("Game", SceneManager.requestedScene.name);
        // From level 4 the next level is 5, loaded through the Loading scene rather than straight
        // into Game.
        gameManager.GotoNextLevel();
        Assert.Equal(5, LevelManager.LevelNumber);
        Assert.Equal("Loading", SceneManager.requestedScene.name);
        gameManager.Game1();
        gameManager.Game2();
        gameManager.Game3();
        // Each of the three store buttons opens a different URL.
        Assert.Equal(3, Application.openedURLs.Distinct().Count());
    }

    [Fact]
    public void TheSplashShowsDotsAndButtonsInTurnThenAsksForTheMainMenu()
    {
        GameScene scene = GameScene.LoadSplash();
        float elapsed = 0f;
        // Seconds at which each dot and its button appear, in order.
        float[] times = { 1.5f, 2.3f, 3.1f, 3.9f };
        for (int i = 0; i < times.Length; i++)
        {
            // Runs to 0.06 s before each moment, checks both are off, then runs 0.1 s and checks
            // both are on; elapsed ends 0.04 s past it, so the first pass runs 1.44 s and then on
            // to 1.54 s.
            GameScene.Run(times[i] - 0.06f - elapsed);
            Assert.False(scene.dots[i].activeSelf || scene.splashButtons[i].activeSelf);
            GameScene.Run(0.1f);
            elapsed = times[i] + 0.04f;
            Assert.True(scene.dots[i].activeSelf && scene.splashButtons[i].activeSelf);
            // The animator and the splash text switch on only with the fourth dot.
            Assert.Equal(i == 3, scene.animController.anim.enabled && scene.splashText.activeSelf);
        }
        // No scene is requested by 7.94 s, and the main menu is requested by 8.04 s.
        GameScene.Run(7.94f - elapsed);
        Assert.Null(SceneManager.requestedScene.name);
        GameScene.Run(0.1f);
        Assert.Equal("MainMenu", SceneManager.requestedScene.name);
    }
}
