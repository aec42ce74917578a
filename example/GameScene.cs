// The host's part, not game code: builds the game and splash scenes as the engine would load them
// from their scene files (which are not written), with the objects, inspector fields, tags and
// child order that the scripts of src/ expect. Vehicles and the crane start inactive, as the levels
// switch them on.
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>The build settings; the game scene follows the scene that loads it.</summary>
    public static readonly string[] BuildOrder = { "Splash", "MainMenu", "Loading", "Game" };

    /// <summary>
    /// Each field points at an object a builder makes, so a caller can inspect the scene after
    /// loading; the fields of the builder that did not run stay null.
    /// </summary>
    public GameObject gameManagerObject, levelControllerObject, levelObject, players, crane, dumper, camera;
    public GameObject vehicleManager, minimap, minimapCanvas, carParent, carMoveable, rails;
    public GameObject vehicleUI, crusherUI, craneUI, pauseScreen, rateUsScreen, levelCompleteScreen, lastLevelCompleteScreen;
    public GameObject levelCompleteTime, magnet, magnetFrame, pickButton, releaseButton, switchBox;
    /// <summary>
    /// Fixed lengths that the builders fill by index: two fixed crushers, then the crusher truck
    /// and trailer, three stars, and the button and wheel control sets.
    /// </summary>
    public GameObject[] crushers = new GameObject[2];
    public GameObject[] moveableCrushers = new GameObject[2];
    public GameObject[] stars = new GameObject[3];
    public GameObject[] steeringControls = new GameObject[2];
    public GameManager gameManager;
    public SoundManager soundManager;
    public LevelController levelController;
    public StarController starController;
    public CraneController craneController;
    public GameObject rotateUI, forwardUI, liftUI, elevateUI;

    /// <summary>
    /// Set only by BuildSplash.
    /// </summary>
    public AnimController animController;
    public GameObject splashText;
    public GameObject[] dots = new GameObject[4];
    public GameObject[] splashButtons = new GameObject[4];

    /// <summary>Loads the game scene for a level from 1 to 10.</summary>
    public static GameScene Load(int level)
    {
        // Set ahead of Host.Load so the level scripts read the requested number; Load itself does
        // not check the 1 to 10 range, Program.Main does.
        LevelManager.LevelNumber = level;
        GameScene scene = new GameScene();
        // SceneManager gives a scene the index of its name in this array, or -1 when the name is
        // absent, and LoadScene(int) looks names up here, so it must be set before a scene is
        // opened.
        SceneManager.scenesInBuild = BuildOrder;
        // BuildGame is handed over as the builder and not called here; the fields fill in when the
        // host runs it.
        Host.Load("Game", scene.BuildGame);
        return scene;
    }

    public static GameScene LoadSplash()
    {
        GameScene scene = new GameScene();
        SceneManager.scenesInBuild = BuildOrder;
        Host.Load("Splash", scene.BuildSplash);
        return scene;
    }

    /// <summary>Runs frames of 1/50 s for the given seconds.</summary>
    public static void Run(float seconds)
    {
        // Rounds to whole 0.02 s frames: Run(1f) gives 50 frames and Run(9f) 450; Math.Round sends
        // a half to the even neighbour.
        int frames = (int)System.Math.Round(seconds * 50f);
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(0.02f);
        }
    }

    /// <summary>
    /// Children are appended, so a parent's child order is the order of the Make calls, which
    /// MakeCrusher's GetChild(2) depends on.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged", bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.tag = tag;
        if (parent != null)
        {
            // Parent first, then position: the parent setter keeps the world position, so the
            // local position written next is the one relative to the parent, e.g. Level3 at local
            // x 300 under Levels.
            gameObject.transform.parent = parent.transform;
        }
        gameObject.transform.localPosition = new Vector3(x, y, z);
        gameObject.SetActive(active);
        return gameObject;
    }

    private void BuildSplash()
    {
        GameObject splash = Make("Splash");
        animController = splash.AddComponent<AnimController>();
        animController.anim = Make("Logo", splash).AddComponent<Animator>();
        // The animator starts disabled and the text, dots and buttons inactive; Program.RunSplash
        // reports when the dots appear and whether the animator is enabled by then.
        animController.anim.enabled = false;
        splashText = Make("Text", splash, active: false);
        animController.txt = splashText;
        for (int i = 0; i < 4; i++)
        {
            dots[i] = Make("Dot" + (i + 1), splash, active: false);
            splashButtons[i] = Make("Button" + (i + 1), splash, active: false);
        }
        animController.dots = dots;
        animController.buttons = splashButtons;
    }

    private void BuildGame()
    {
        gameManagerObject = Make("GameManager");
        gameManager = gameManagerObject.AddComponent<GameManager>();
        soundManager = gameManagerObject.AddComponent<SoundManager>();
        // One AudioSource per sound, all on the GameManager object beside SoundManager, so
        // stopping one sound leaves the others playing.
        soundManager.craneOperateSound = gameManagerObject.AddComponent<AudioSource>();
        soundManager.carCrusherSound = gameManagerObject.AddComponent<AudioSource>();
        soundManager.levelCompleteSound = gameManagerObject.AddComponent<AudioSource>();
        soundManager.achievementSound = gameManagerObject.AddComponent<AudioSource>();
        // LevelController and StarController share this child of GameManager, as StarController
        // finds LevelController with GetComponent; parking spots, hit checkers and drop
        // controllers are all given this object.
        levelControllerObject = Make("LevelController", gameManagerObject);
        levelController = levelControllerObject.AddComponent<LevelController>();
        starController = levelControllerObject.AddComponent<StarController>();

        // Order matters: BuildUI needs gameManager and starController, the vehicle builders need
        // vehicleManager and the UI objects, and MakeCrusher needs the dumper and wrecks made
        // earlier in BuildVehicles.
        BuildUI();
        camera = Make("Camera");
        camera.AddComponent<VehicleCameraController>();
        minimap = Make("Minimap");
        minimap.AddComponent<bl_MiniMap>();
        vehicleManager = Make("VehicleManager");
        // Both sit on one object because MyVehicleController drives the target of the
        // VehicleStandardInput it gets with GetComponent.
        vehicleManager.AddComponent<VehicleStandardInput>();
        vehicleManager.AddComponent<MyVehicleController>().SteeringControls = steeringControls;
        BuildLevels();
        BuildVehicles();
        BuildCrane();

        // The level controller's references are wired last, once every object they point to
        // exists.
        levelController.LevelObject = levelObject;
        levelController.m_CrusherObjects = crushers;
        levelController.m_CrusherMoveable = moveableCrushers;
        levelController.m_CarParent = carParent;
        levelController.m_CarMoveable = carMoveable;
        levelController.m_Crane = crane;
        levelController.m_Dumper = dumper;
        levelController.VehicleUI = vehicleUI;
        levelController.CrusherUI = crusherUI;
        levelController.CraneUI = craneUI;
        levelController._MyVehicleManagerObject = vehicleManager;
        levelController._MinimapObject = minimap;
        levelController._MinimapCanvasObject = minimapCanvas;
        levelController.Camera = camera;
        levelController.LevelCompleteTime = levelCompleteTime;
    }

    private void BuildUI()
    {
        GameObject canvas = Make("Canvas");
        // All four screens start hidden; Screens pairs each GameManager.ScreenName with its
        // object.
        pauseScreen = Make("PauseScreen", canvas, active: false);
        rateUsScreen = Make("RateUsScreen", canvas, active: false);
        levelCompleteScreen = Make("LevelCompleteScreen", canvas, active: false);
        lastLevelCompleteScreen = Make("LastLevelCompleteScreen", canvas, active: false);
        gameManager.Screens = new[]
        {
            new Screen { _ScreenName = GameManager.ScreenName.PauseScreen, ScreenObject = pauseScreen },
            new Screen { _ScreenName = GameManager.ScreenName.RateUsScreen, ScreenObject = rateUsScreen },
            new Screen { _ScreenName = GameManager.ScreenName.LevelCompleteScreen, ScreenObject = levelCompleteScreen },
            new Screen { _ScreenName = GameManager.ScreenName.LastLevelCompleteScreen, ScreenObject = lastLevelCompleteScreen }
        };
        // LevelCompleteTime lives on the level-complete screen and holds a TimeText child carrying
        // the Text.
        levelCompleteTime = Make("Time", levelCompleteScreen);
        Make("TimeText", levelCompleteTime).AddComponent<Text>();
        // Three hidden stars; StarController turns on all three, or the first two when the level
        // checks hits and one was made.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Make("Star" + (i + 1), levelCompleteScreen, active: false);
        }
        starController.Stars = stars;

        vehicleUI = Make("VehicleUI", canvas, active: false);
        // Index 0 is the button set and 1 the wheel set; MyVehicleController turns on the one
        // whose index equals GameManager.CurrentSteeringMode and turns the other off.
        steeringControls[0] = Make("ButtonControls", vehicleUI);
        steeringControls[1] = Make("WheelControls", vehicleUI);
        crusherUI = Make("CrusherUI", canvas, active: false);
        switchBox = Make("CrusherSwitchBox", crusherUI);
        // SwitchOn becomes child 0 and SwitchOff child 1 of the switch box, each a Button with one
        // Lamp child that is also a Button.
        for (int i = 0; i < 2; i++)
        {
            GameObject switchButton = Make(i == 0 ? "SwitchOn" : "SwitchOff", switchBox);
            switchButton.AddComponent<Button>();
            Make("Lamp", switchButton).AddComponent<Button>();
        }
        craneUI = Make("CraneUI", canvas, active: false);
        rotateUI = Make("RotateSlider", craneUI);
        forwardUI = Make("ForwardSlider", craneUI);
        liftUI = Make("LiftSlider", craneUI);
        elevateUI = Make("ElevateSlider", craneUI);
        foreach (GameObject slider in new[] { rotateUI, forwardUI, liftUI, elevateUI })
        {
            slider.AddComponent<Slider>();
        }
        // PickButton sits inside MagnetFrame, which goes to the magnet's CraneLiftController1;
        // ReleaseButton is outside the frame.
        GameObject magnetButtons = Make("MagnetButtons", craneUI);
        magnetFrame = Make("MagnetFrame", magnetButtons);
        pickButton = Make("PickButton", magnetFrame);
        pickButton.AddComponent<Button>();
        releaseButton = Make("ReleaseButton", magnetButtons);
        releaseButton.AddComponent<Button>();
        minimapCanvas = Make("MinimapCanvas", canvas, active: false);
    }

    /// <summary>Ten levels of eight children: four spawn points, then four parking spots in the same order.</summary>
    private void BuildLevels()
    {
        levelObject = Make("Levels");
        // Ten levels, LevelN as child N-1 of Levels at x = N × 100, matching the 1 to 10 range
        // that Program accepts.
        for (int l = 1; l <= 10; l++)
        {
            GameObject level = Make("Level" + l, levelObject, l * 100f);
            // Spawn points at z 0 and 20, parking spots at z 40 and 60; crusher and car at x 0,
            // crane and dumper at x 20.
            Make("CrusherSpawn", level, 0f, 0f, 0f);
            Make("CraneSpawn", level, 20f, 0f, 0f);
            Make("CarSpawn", level, 0f, 0f, 20f);
            Make("DumperSpawn", level, 20f, 0f, 20f);
            GameObject crusherParking = Make("CrusherParking", level, 0f, 0f, 40f);
            // levelObject must carry LevelController, since CarParked gets it from there in Start
            // and sets its taskComplete.
            crusherParking.AddComponent<CrusherParked>().levelObject = levelControllerObject;
            GameObject craneParking = Make("CraneParking", level, 20f, 0f, 40f);
            craneParking.AddComponent<CraneParked>().levelObject = levelControllerObject;
            GameObject carParking = Make("CarParking", level, 0f, 0f, 60f);
            carParking.AddComponent<CarParked>().levelObject = levelControllerObject;
            GameObject dumperParking = Make("DumperParking", level, 20f, 0f, 60f);
            dumperParking.AddComponent<DumperParked>().levelObject = levelControllerObject;
            // Each parking spot also gets a minimap item and a Collider beside its trigger script.
            foreach (GameObject spot in new[] { crusherParking, craneParking, carParking, dumperParking })
            {
                spot.AddComponent<bl_MiniMapItem>();
                spot.AddComponent<Collider>();
            }
        }
    }

    /// <summary>A drivable vehicle: its body, the vehicle package's controller and the hit checker.</summary>
    private GameObject MakeVehicle(string name, GameObject parent, string tag, bool hasViewConfig)
    {
        GameObject vehicle = Make(name, parent, tag: tag, active: false);
        // Needed because VehicleController.cachedRigidbody reads the Rigidbody with GetComponent
        // and CarParked checks its velocity.
        vehicle.AddComponent<Rigidbody>();
        vehicle.AddComponent<Collider>();
        vehicle.AddComponent<VehicleController>();
        HitChecker hitChecker = vehicle.AddComponent<HitChecker>();
        hitChecker.LevelObject = levelControllerObject;
        hitChecker.vehicleManagerObject = vehicleManager;
        if (hasViewConfig)
        {
            // Only the dumper, crusher truck and crane ask for this, with a LookAt point one unit
            // above the body.
            vehicle.AddComponent<VehicleViewConfig>().lookAtPoint = Make("LookAt", vehicle, 0f, 1f, 0f).transform;
        }
        return vehicle;
    }

    private void BuildVehicles()
    {
        dumper = MakeVehicle("DumpTruck", null, "Dumper", true);
        dumper.AddComponent<DumperController>().GarbagePlane = Make("Garbage", dumper, 0f, 1f, 0f);

        carParent = Make("WreckedCars");
        // RustedCar must stay third and be made before the crushers, as each crusher takes child 2
        // of carParent as its RustedCar.
        string[] wreckNames = { "WreckedCar1", "WreckedCar2", "RustedCar" };
        foreach (string wreckName in wreckNames)
        {
            GameObject wreck = Make(wreckName, carParent, tag: "Car", active: false);
            // Wrecks are physics bodies with no VehicleController, though tagged Car like the
            // drivable cars.
            Rigidbody body = wreck.AddComponent<Rigidbody>();
            body.mass = 1200f;
            body.drag = 0.1f;
            body.interpolation = RigidbodyInterpolation.Interpolate;
            body.collisionDetectionMode = CollisionDetectionMode.Continuous;
            wreck.AddComponent<Collider>();
            wreck.AddComponent<VehicleDamage>();
            CraneDropController1 drop = wreck.AddComponent<CraneDropController1>();
            drop.CraneButtonOffUI = releaseButton;
            drop.LevelObject = levelControllerObject;
            drop.m_parent = carParent;
        }
        carMoveable = Make("DrivableCars");
        for (int i = 0; i < 3; i++)
        {
            MakeVehicle("Car" + (i + 1), carMoveable, "Car", false);
        }

        players = Make("Players");
        players.AddComponent<PlayerController>().m_levelController = levelController;
        // Crusher1 and Crusher2 become children 0 and 1 of Players, ahead of CrusherTruck and
        // CrusherTrailer.
        for (int i = 0; i < crushers.Length; i++)
        {
            crushers[i] = MakeCrusher("Crusher" + (i + 1));
        }
        // Index 0 is a vehicle itself; index 1 is a plain parent whose Trailer and Cab children
        // move with it.
        moveableCrushers[0] = MakeVehicle("CrusherTruck", players, "Crusher", true);
        moveableCrushers[1] = Make("CrusherTrailer", players, active: false);
        Make("Trailer", moveableCrushers[1]);
        // MakeVehicle leaves the cab inactive, so it is switched on here; it still stays hidden
        // until the trailer is switched on.
        MakeVehicle("Cab", moveableCrushers[1], "Crusher", false).SetActive(true);

        rails = Make("Rails");
        for (int i = 0; i < 3; i++)
        {
            // Rails at x 0, 4 and 8, each with a hidden RailScrap child.
            GameObject rail = Make("Rail" + (i + 1), rails, i * 4f, tag: "Rails");
            rail.AddComponent<MeshRenderer>();
            rail.AddComponent<Collider>();
            Make("RailScrap", rail, active: false);
        }
    }

    /// <summary>A fixed crusher: tilting tray, centre, tray area, rail trigger and scrap particles.</summary>
    private GameObject MakeCrusher(string name)
    {
        // Both crushers sit under Players at the same local x 60.
        GameObject crusher = Make(name, players, 60f, active: false);
        crusher.AddComponent<Rigidbody>();
        crusher.AddComponent<Animation>();
        crusher.AddComponent<VehicleViewConfig>().lookAtPoint = Make("LookAt", crusher, 0f, 2f, 0f).transform;
        GameObject tray = Make("Tray", crusher, 0f, 1f, 0f);
        GameObject carTray = Make("CarTray", tray);
        carTray.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        Make("TrayArea", crusher, 0f, 2f, 0f, "CrusherTrayArea").AddComponent<Collider>();
        GameObject railTrigger = Make("RailTrigger", crusher, 0f, 0f, 5f);
        railTrigger.AddComponent<Collider>();
        CrusherController crusherController = crusher.AddComponent<CrusherController>();
        crusherController.center = Make("Center", crusher, 2f, 1f, 0f);
        crusherController.carTrayTransform = carTray.transform;
        crusherController.DumperTruck = dumper;
        crusherController.CrusherSwitchBoxUI = switchBox;
        // RustedCar is the third Make under WreckedCars; GetChild throws if fewer than three
        // wrecks exist.
        crusherController.RustedCar = carParent.transform.GetChild(2).gameObject;
        crusherController.gameManagerObject = gameManagerObject;
        // Two scrap objects, hidden at the start.
        crusherController.Particles = new[] { Make("Scrap1", crusher, active: false), Make("Scrap2", crusher, active: false) };
        railTrigger.AddComponent<CrusherRailController>();
        return crusher;
    }

    /// <summary>The crane: turret, tilting boom, three telescoping sections, stretching cable and magnet.</summary>
    private void BuildCrane()
    {
        crane = MakeVehicle("Crane", null, "Crane", true);
        GameObject turret = Make("Turret", crane, 0f, 2f, 0f);
        GameObject boom = Make("Boom", turret);
        // Each section is three units ahead of its parent, so Section3 starts nine units ahead of
        // the boom, and the magnet hangs one unit under the cable.
        GameObject section1 = Make("Section1", boom, 0f, 0f, 3f);
        GameObject section2 = Make("Section2", section1, 0f, 0f, 3f);
        GameObject section3 = Make("Section3", section2, 0f, 0f, 3f);
        GameObject cable = Make("Cable", section3);
        magnet = Make("Magnet", cable, 0f, -1f, 0f);
        magnet.AddComponent<Collider>();
        magnet.AddComponent<CraneLiftController1>().magnetButtonFrameUI = magnetFrame;

        // Each crane part is paired with the slider object made in BuildUI.
        craneController = crane.AddComponent<CraneController>();
        craneController.gameManagerObject = gameManagerObject;
        craneController.CraneUI = craneUI;
        craneController.RotatingObject = turret;
        craneController.RotatingObjectUI = rotateUI;
        craneController.ForwardObject1 = section1;
        craneController.ForwardObject2 = section2;
        craneController.ForwardObject3 = section3;
        craneController.ForwardObjectUI = forwardUI;
        craneController.LiftObject = cable;
        craneController.LiftObjectUI = liftUI;
        craneController.ElevatingObject = boom;
        craneController.ElevatingObjectUI = elevateUI;
        // Pick calls CraneController.TurnOn and release calls TurnOff; the listeners need
        // craneController, so they are added after it.
        pickButton.GetComponent<Button>().onClick.AddListener(craneController.TurnOn);
        releaseButton.GetComponent<Button>().onClick.AddListener(craneController.TurnOff);
    }
}
