/*
 * Runs one level of the game. Start takes the 1-based level number from the static
 * LevelManager.LevelNumber, turns on the matching child of LevelObject, and calls a LevelN method
 * by name to fill m_level.m_Tasks with an ordered task list that ends in Task.none; that method
 * also picks a random car, places the vehicles and sets which ones are visible. Update then steps
 * through the tasks. Each time taskComplete is true, ChangeTask advances currentTaskNo and moves
 * input, camera, UI panel, minimap target, parking markers and rigidbody freezing to the vehicle
 * the new task needs. Once all tasks are done, Update raises the unlocked-level count, offers the
 * rating screen once, and shows the completion screen a single time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelController : MonoBehaviour {
    public enum Player{none,CrusherController,CraneController,CarController,DumperController}
    
    /// <summary>
    /// 1-based level index copied from LevelManager in Start. It picks LevelObject child
    /// LevelNumber - 1 and also the LevelN method that SetLevel invokes.
    /// </summary>
    private int LevelNumber;    
    /// <summary>
    /// Each child holds one level's scene content. The child count becomes totalLevels.
    /// </summary>
    public GameObject LevelObject;
    [Space(8)]
    public GameObject[] m_CrusherObjects;
	/// <summary>
	/// Crusher choices for levels 1, 2, 3 and 8 (index 0) and level 9 (index 1). Index 1 keeps its
	/// Rigidbody on a child, so SetRigidbodyConstraints and the CrusherMove minimap target search
	/// its children for it.
	/// </summary>
	public GameObject[] m_CrusherMoveable;
    [Space(5)]
    public GameObject m_CarParent;
    /// <summary>
    /// Pool of drivable cars used by levels 3, 6 and 10. The chosen index is saved in wreckedCar
    /// and later reused as an index into m_CarParent, so the two pools must list matching cars in
    /// the same order, and m_CarParent must have at least as many children.
    /// </summary>
    public GameObject m_CarMoveable;
    [HideInInspector]
    public GameObject m_Crusher;
    public GameObject m_Crane;
    [HideInInspector]
    public GameObject m_Car;
    public GameObject m_Dumper;
    /// <summary>
    /// Driving panel, shown for tasks where a vehicle is steered.
    /// </summary>
    public GameObject VehicleUI;
    /// <summary>
    /// Panel shown only during CrusherCrush.
    /// </summary>
    public GameObject CrusherUI;
    /// <summary>
    /// Panel shown during CraneOperate when the crane stays in place.
    /// </summary>
    public GameObject CraneUI;
    [Space(10)]
    public GameObject _MyVehicleManagerObject;
    public GameObject _MinimapObject;
    public GameObject _MinimapCanvasObject;
    private SoundManager soundManager;
    
    [HideInInspector]
    public Level m_level;
    /// <summary>
    /// Number of LevelObject children. When LevelNumber equals it, completion goes to the
    /// last-level screen instead of the usual one.
    /// </summary>
    private int totalLevels;
    public GameObject Camera;
    [HideInInspector]
    public EVP.VehicleCameraController cameraController;
    [HideInInspector]
    public bool taskComplete;
    [HideInInspector]
    public bool shouldShowLevelCompleteStars = false;
    private GameManager gameManager;
    /// <summary>
    /// Keeps RateUs to one call per level load, even though the completion branch of Update runs
    /// every frame.
    /// </summary>
    private bool RateUsCalledOnce;
    public GameObject LevelCompleteTime;
    private Player currentPlayer = Player.none;

    /// <summary>
    /// -1 means the car came from m_CarParent. Levels 3, 6 and 10 store the index they picked in
    /// m_CarMoveable, so CraneOperate can swap in the same-index car from m_CarParent.
    /// </summary>
    private int wreckedCar = -1;
	/// <summary>
	/// Stays true until the completion screen has been shown; cleared afterwards so the sound, ad
	/// and screen don't repeat every frame.
	/// </summary>
	public bool isLevelComplete = true;
    // Use this for initialization
    void Start () {
        // Removes the interstitial identified by _interstitialOnStartId when gameplay begins.
        MoPubAds.destroyAd(MoPubAds._interstitialOnStartId);
        cameraController = Camera.GetComponent<EVP.VehicleCameraController>();
        soundManager = GetComponentInParent<SoundManager>();
        // Time.timeScale is global and survives scene loads, so it is reset to normal speed here.
        Time.timeScale = 1;
        gameManager = GetComponentInParent<GameManager>();
        // Both car pools are switched on but every child is hidden, so only the one child a LevelN
        // method turns on becomes visible.
        m_CarMoveable.SetActive(true);
        m_CarParent.SetActive(true);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < m_CarMoveable.transform.childCount; i++) {
            m_CarMoveable.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Starting true makes the first Update call ChangeTask, which moves to task zero.
        // ChangeTask skips the achievement sound while currentTaskNo is -1.
        taskComplete = true;
        m_level = new Level();

        LevelNumber = LevelManager.LevelNumber;
        totalLevels = this.LevelObject.transform.childCount;
        // Needs LevelNumber, totalLevels and m_level set first.
        ActivateLevels();
        
        // Orbit camera and no panels until the first task picks its own mode and UI.
        cameraController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;

        VehicleUI.SetActive(false);
        CrusherUI.SetActive(false);
        CraneUI.SetActive(false);
    }
    
    // Update is called once per frame
    void Update () {
        // Nothing happens until a LevelN method has assigned the task array. SetLevel schedules
        // that method with Invoke rather than calling it directly, and no method runs at all if
        // LevelNumber matches no LevelObject child.
        if(m_level.m_Tasks == null)
            return;
        
        if(!m_level.areAllTasksComplete) {
            // Cleared right after the call, so ChangeTask runs once per completed task, not once
            // per frame.
            if(taskComplete) {
                ChangeTask();
                taskComplete = false;
            }
                
        }
        else {
            // The stored count only goes up. Finishing level 3 stores 4 if the saved value was
            // lower; replaying level 2 later leaves 4 in place.
            if(PlayerPrefs.GetInt("LevelsUnlocked") < LevelNumber + 1) {
                PlayerPrefs.SetInt( "LevelsUnlocked", LevelNumber + 1);
            }
            
            Debug.Log("ro: "+ gameManager.isRateUsActive);
            // Runs on the first frame after completion. RateUs may leave
            // gameManager.isRateUsActive true, which holds back the completion screen below until
            // it is cleared.
            if(!RateUsCalledOnce)
            {
                Debug.Log("go");
                RateUs();
                RateUsCalledOnce = true;
            }
            // Both guards must pass: no rating screen is showing, and completion has not yet been
            // handled. After the block runs, isLevelComplete is false, so the sound, ad and screen
            // fire once.
            if (!gameManager.isRateUsActive && isLevelComplete)
            {
                Debug.Log("more");
                soundManager.SetLevelCompleteSound();
                PlayerPrefs.SetInt("ShouldShowAd", 1);
                MoPubAds.showAd(MoPubAds._interstitialOnSelectionId);
                Debug.Log("lo");
                // With 10 LevelObject children, finishing level 10 locks to the last-level screen.
                // Finishing level 9 shows the normal completion screen and sets the stars flag.
                if (LevelNumber == totalLevels) {
                    LastLevelComplete();
                }
                else {
                    LevelComplete();
                    shouldShowLevelCompleteStars = true;
                    
                }
                isLevelComplete = false;
            }
            
        }
    }
    /// <summary>
    /// Sets isRateUsActive first and clears it again unless a rating screen opens. Level 3 always
    /// opens it; level 7 opens it only if the PlayerPrefs key "RateUs" has never been written. It
    /// reads the static LevelManager.LevelNumber rather than the cached LevelNumber.
    /// </summary>
    public void RateUs()
    {
        Debug.Log("so");
        gameManager.isRateUsActive = true;
        if (LevelManager.LevelNumber == 3)
        {
            gameManager.RateUsScreen();
        }
        else if (LevelManager.LevelNumber == 7 && !PlayerPrefs.HasKey("RateUs"))
        {
            gameManager.RateUsScreen();
        }
        else
        {
            gameManager.isRateUsActive = false;
        }
    }
    public void LevelComplete() {
        Time.timeScale = 1;

        // The elapsed time is truncated to whole seconds. For example, 125.7 s becomes 125, split
        // into 2 minutes and 5 seconds, and shown as "2 : 5" with no zero padding on the Text of
        // LevelCompleteTime's first child.
        int levelTimeInSec = (int)Time.timeSinceLevelLoad;
        int seconds = levelTimeInSec % 60;
        int minutes = levelTimeInSec / 60;

        LevelCompleteTime.transform.GetChild(0).gameObject.GetComponent<Text>().text = minutes.ToString() + " : " + seconds.ToString();

        gameManager.SetActiveScreen (GameManager.ScreenName.LevelCompleteScreen);
    }
    
    public void LastLevelComplete() {
        // Uses LockScreens rather than SetActiveScreen for the final level.
        gameManager.LockScreens(GameManager.ScreenName.LastLevelCompleteScreen);
    }

    /// <summary>
    /// Enables only child LevelNumber - 1, loads m_level from it, and then schedules the level's
    /// task setup. Every other child is disabled. If LevelNumber is 0 or greater than totalLevels,
    /// no child matches and no tasks are ever set.
    /// </summary>
    public void ActivateLevels() {
        for (int i = 0; i < totalLevels; i++) {
            if(i == ( LevelNumber - 1 )) {
                LevelObject.transform.GetChild(i).gameObject.SetActive(true);
                m_level.InitializeLevel( LevelObject.transform.GetChild(i).gameObject );
                SetLevel();
            }
            else {
                LevelObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Only stores the references. It must run before SetTransforms and SetCharacters, since both
    /// use all four fields.
    /// </summary>
    public void SetPlayers(GameObject _crusher, GameObject _crane, GameObject _car, GameObject _dumper) {
        m_Crusher = _crusher;
        m_Crane = _crane;
        m_Car = _car;
        m_Dumper = _dumper;
    }
    
    /// <summary>
    /// Visibility follows the has* flags. The LevelN methods set those flags after SetTransforms,
    /// which had hidden everything.
    /// </summary>
    public void SetCharacters() {
        m_Crusher.SetActive( m_level.hasCrusher );
        m_Crane.SetActive( m_level.hasCrane );
        m_Car.SetActive( m_level.hasCar );
        m_Dumper.SetActive( m_level.hasDumper );
    }
    
    /// <summary>
    /// Copies each vehicle's spawn pose from the transforms InitializeLevel put in m_level. It then
    /// hides all four vehicles and all parking markers; SetCharacters and ChangeTask turn back on
    /// the ones that are needed.
    /// </summary>
    public void SetTransforms() {
        m_Crusher.transform.position = m_level.m_CrusherTransform.position;
        m_Crusher.transform.rotation = m_level.m_CrusherTransform.rotation;
        m_Crane.transform.position = m_level.m_CraneTransform.position;
        m_Crane.transform.rotation = m_level.m_CraneTransform.rotation;
        m_Car.transform.position = m_level.m_CarTransform.position;
        m_Car.transform.rotation = m_level.m_CarTransform.rotation;
        m_Dumper.transform.position = m_level.m_DumperTransform.position;
        m_Dumper.transform.rotation = m_level.m_DumperTransform.rotation;
        
        m_Crusher.SetActive( false );
        m_Crane.SetActive( false );
        m_Car.SetActive( false );
        m_Dumper.SetActive( false );

        SetParking (m_level.CrusherParking, false);
        SetParking (m_level.CraneParking, false);
        SetParking (m_level.CarParking, false);
        SetParking (m_level.DumperParking, false);
    }

    /// <summary>
    /// The activation state is always applied. The minimap icon is shown or hidden only when the
    /// object has a bl_MiniMapItem.
    /// </summary>
    public void SetParking(GameObject _object, bool _isObject){
        _object.SetActive (_isObject);
        if (_object.GetComponent<bl_MiniMapItem> () == null) {
            return;
        }
        if (_isObject) {
            _object.GetComponent<bl_MiniMapItem> ().ShowItem ();
        } else {
            _object.GetComponent<bl_MiniMapItem> ().HideItem ();
        }
    }

    /// <summary>
    /// Plays the achievement sound for every advance except the first, then steps to the next task.
    /// Each branch fully resets markers, UI, camera, input and minimap, so the state left by the
    /// previous task doesn't carry over. Each level's list ends in Task.none, which is handled by
    /// the last branch.
    /// </summary>
    public void ChangeTask() {
        if (m_level.currentTaskNo != -1) {
            soundManager.SetAchievementSound ();
        }
        m_level.currentTaskNo++;
        
        // Drive the crusher. Only its parking marker is shown, and only it is left unfrozen.
        if(m_level.m_Tasks[m_level.currentTaskNo] == Task.CrusherMove) {
            _MinimapCanvasObject.SetActive (true);
            SetParking (m_level.CrusherParking, true);
            SetParking (m_level.CraneParking, false);
            SetParking (m_level.CarParking, false);
            SetParking (m_level.DumperParking, false);
            cameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
            VehicleUI.SetActive(true);
            CrusherUI.SetActive(false);
            CraneUI.SetActive(false);
            _MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target = m_Crusher.GetComponent<EVP.VehicleController>();
            _MyVehicleManagerObject.GetComponent<MyVehicleController>().IsInitialized = false;
            
            // If the crusher's root has no EVP.VehicleController, input goes to the controller on
            // its second child (GetChild(1)) instead.
            if(_MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target == null) {
                _MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target = m_Crusher.transform.GetChild(1).GetComponent<EVP.VehicleController>();
            }
            // For the crusher whose Rigidbody is on a child, the minimap follows that child, since
            // the child is the part that moves.
            if(m_Crusher == m_CrusherMoveable[1]) {
                _MinimapObject.GetComponent<bl_MiniMap>().m_Target = m_Crusher.GetComponentInChildren<Rigidbody>().gameObject;
            }
            else {
                _MinimapObject.GetComponent<bl_MiniMap>().m_Target = m_Crusher;
            }
            ConfigureCamera(m_Crusher);

            SetRigidbodyConstraints( m_Crusher, false );
            SetRigidbodyConstraints( m_Crane, true );
            SetRigidbodyConstraints( m_Car, true );
            SetRigidbodyConstraints( m_Dumper, true );
        }
        else if(m_level.m_Tasks[m_level.currentTaskNo] == Task.CrusherCrush) {
            _MinimapCanvasObject.SetActive (false);
            Debug.Log("brrum2");
            SetParking (m_level.CrusherParking, false);
            SetParking (m_level.CraneParking, false);
            SetParking (m_level.CarParking, false);
            SetParking (m_level.DumperParking, false);
            cameraController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;
            VehicleUI.SetActive(false);
            CrusherUI.SetActive(true);
            CraneUI.SetActive(false);
            _MinimapObject.GetComponent<bl_MiniMap>().m_Target = m_Crusher;

            // Links car and crusher both ways: the car's VehicleDamage gets the crusher's center
            // point and a reference to the crusher, and the crusher gets the car.
            m_Car.GetComponent<EVP.VehicleDamage>().CentrePoint = m_Crusher.GetComponent<CrusherController>().center;
            ConfigureCamera(m_Crusher);
            m_Crusher.GetComponent<CrusherController>().car = m_Car;
            m_Car.GetComponent<EVP.VehicleDamage>().m_crusher = m_Crusher;
            
        }
        else if(m_level.m_Tasks[m_level.currentTaskNo] == Task.CraneOperate) {
            Debug.Log("brrum3");
            // For a car taken from m_CarMoveable, that car is hidden and m_Car switches to the
            // same index in m_CarParent. For example, if level 6 drove moveable car 2, m_CarParent
            // child 2 is shown here and used by the later CrusherCrush.
            if (wreckedCar != -1) {
                Debug.Log("yo");
                m_Car.SetActive(false);
                for (int i = 0; i < m_CarParent.transform.childCount; i++) {
                    if (i == wreckedCar) {
                        m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                        m_Car = m_CarParent.transform.GetChild(i).gameObject;
                    }
                    else {
                        m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            Debug.Log("mo");
            SetParking (m_level.CrusherParking, false);
            SetParking (m_level.CraneParking, true);
            SetParking (m_level.CarParking, false);
            SetParking (m_level.DumperParking, false);

            // The car is put on the crane's parking spot.
            m_Car.transform.position = m_level.CraneParking.transform.position;
            m_Car.transform.rotation = m_level.CraneParking.transform.rotation;
            // Only the roll is zeroed; pitch and yaw from the parking spot are kept.
            m_Car.transform.localEulerAngles = new Vector3(m_Car.transform.localEulerAngles.x, m_Car.transform.localEulerAngles.y, 0);

            // ShouldCraneMove picks between two modes. When true, the crane is driven with the
            // follow camera, minimap and driving panel, and it is unfrozen. When false, the crane
            // stays frozen in place, uses the orbit camera and the crane panel, and
            // CraneParked.hasCar is set to true. Level4 is the only LevelN here that sets the
            // flag.
            if (m_level.ShouldCraneMove) {
                _MinimapCanvasObject.SetActive (true);
                cameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
            }
            else {
                _MinimapCanvasObject.SetActive (false);
                cameraController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;
            }
            VehicleUI.SetActive(m_level.ShouldCraneMove);
            CrusherUI.SetActive(false);
            CraneUI.SetActive(!m_level.ShouldCraneMove);
            _MyVehicleManagerObject.GetComponent<MyVehicleController>().IsInitialized = false;
            _MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target = m_Crane.GetComponent<EVP.VehicleController>();
            _MinimapObject.GetComponent<bl_MiniMap>().m_Target = m_Crane;
            ConfigureCamera(m_Crane);
            m_level.CraneParking.GetComponent<CraneParked>().hasCar = !m_level.ShouldCraneMove;
            m_Crane.GetComponent<CraneController>().CraneParking = m_level.CraneParking;

            SetRigidbodyConstraints( m_Crusher, true );
            SetRigidbodyConstraints( m_Crane, !m_level.ShouldCraneMove );
            // The car is left free during the crane task.
            SetRigidbodyConstraints( m_Car, false );
            SetRigidbodyConstraints( m_Dumper, true );
        }
        else if(m_level.m_Tasks[m_level.currentTaskNo] == Task.CarMove) {
            _MinimapCanvasObject.SetActive (true);
            Debug.Log("brrum4");
            SetParking (m_level.CrusherParking, false);
            SetParking (m_level.CraneParking, false);
            SetParking (m_level.CarParking, true);
            SetParking (m_level.DumperParking, false);
            cameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
            VehicleUI.SetActive(true);
            CrusherUI.SetActive(false);
            CraneUI.SetActive(false);
            _MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target = m_Car.GetComponent<EVP.VehicleController>();
            _MinimapObject.GetComponent<bl_MiniMap>().m_Target = m_Car;
            _MyVehicleManagerObject.GetComponent<MyVehicleController>().IsInitialized = false;
            ConfigureCamera(m_Car);

            SetRigidbodyConstraints( m_Crusher, true );
            SetRigidbodyConstraints( m_Crane, true );
            SetRigidbodyConstraints( m_Car, false );
            SetRigidbodyConstraints( m_Dumper, true );
        }
        else if(m_level.m_Tasks[m_level.currentTaskNo] == Task.DumperMove) {
            _MinimapCanvasObject.SetActive (true);
            Debug.Log("brrum5");
            SetParking (m_level.CrusherParking, false);
            SetParking (m_level.CraneParking, false);
            SetParking (m_level.CarParking, false);
            SetParking (m_level.DumperParking, true);
            cameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
            VehicleUI.SetActive(true);
            CrusherUI.SetActive(false);
            CraneUI.SetActive(false);
            _MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target = m_Dumper.GetComponent<EVP.VehicleController>();
            _MinimapObject.GetComponent<bl_MiniMap>().m_Target = m_Dumper;
            _MyVehicleManagerObject.GetComponent<MyVehicleController>().IsInitialized = false;
            ConfigureCamera(m_Dumper);

            SetRigidbodyConstraints( m_Crusher, true );
            SetRigidbodyConstraints( m_Crane, true );
            SetRigidbodyConstraints( m_Car, true );
            SetRigidbodyConstraints( m_Dumper, false );
        }
        else {
            _MinimapCanvasObject.SetActive (false);
            Debug.Log("brrum6");
            SetParking (m_level.CrusherParking, false);
            SetParking (m_level.CraneParking, false);
            SetParking (m_level.CarParking, false);
            SetParking (m_level.DumperParking, false);
            _MyVehicleManagerObject.GetComponent<MyVehicleController>().IsInitialized = false;
            cameraController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;
            VehicleUI.SetActive(false);
            CrusherUI.SetActive(false);
            CraneUI.SetActive(false);
            _MyVehicleManagerObject.GetComponent<EVP.VehicleStandardInput>().target = null;
            _MinimapObject.GetComponent<bl_MiniMap>().m_Target = null;
        }
    }

    /// <summary>
    /// For m_CrusherMoveable[1] the Rigidbody is looked up in its children; for any other object it
    /// is looked up on the object itself. Objects with no Rigidbody are left unchanged. Freezing
    /// locks all three position axes and rotation; unfreezing clears every constraint.
    /// </summary>
    public void SetRigidbodyConstraints(GameObject _object, bool shouldFreeze){
        Rigidbody rb;
        if (_object == m_CrusherMoveable [1]) {
            if (_object.GetComponentInChildren<Rigidbody> () == null) {
                return;
            }
            rb = _object.GetComponentInChildren<Rigidbody> ();
        }
        else {
            if (_object.GetComponent<Rigidbody> () == null) {
                return;
            }
            rb = _object.GetComponent<Rigidbody> ();
        }
        if (shouldFreeze) {
            rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        }
        else {
            rb.constraints = RigidbodyConstraints.None;
        }
    }
    
    void SetLevel() {
        // Builds the method name from the number, so 6 becomes "Level6". Invoke defers the call
        // rather than running it immediately, and the null check on m_Tasks in Update covers the
        // frames before it runs. Only Level1 to Level10 exist here.
        Invoke( "Level" + LevelNumber , 0 );
    }
    
    /// <summary>
    /// One CrusherMove task, with a random m_CarParent car. Random.Range with ints excludes the
    /// upper bound, so 4 children give an index from 0 to 3. The chosen car is hidden again by
    /// SetCharacters because hasCar is false.
    /// </summary>
    void Level1() {
        m_level.m_Tasks = new Task[2];
        m_level.m_Tasks[0] = Task.CrusherMove;
        m_level.m_Tasks[1] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherMoveable[0],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();

        m_level.ShouldCrusherMove = true;
        m_level.hasCrusher = true;
        m_level.hasCrane = false;
        m_level.hasCar = false;
        m_level.hasDumper = true;
        
        SetCharacters();

        GetComponent<StarController>().shouldCheckHit = true;
    }
    /// <summary>
    /// One DumperMove task. The crusher and dumper are shown, and the random car stays hidden.
    /// </summary>
    void Level2() {
        
        m_level.m_Tasks = new Task[2];
        m_level.m_Tasks[0] = Task.DumperMove;
        m_level.m_Tasks[1] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherMoveable[0],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();

        m_level.hasCrusher = true;
        m_level.hasCrane = false;
        m_level.hasCar = false;
        m_level.hasDumper = true;
        
        SetCharacters();
        
        GetComponent<StarController>().shouldCheckHit = true;
    }
    /// <summary>
    /// One CarMove task with a car from m_CarMoveable. Its index is kept in wreckedCar. Hit
    /// checking is not switched on for this level.
    /// </summary>
    void Level3() {
        m_level.m_Tasks = new Task[2];
        m_level.m_Tasks[0] = Task.CarMove;
        m_level.m_Tasks[1] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarMoveable.transform.childCount);
        
        for (int i = 0; i < m_CarMoveable.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarMoveable.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherMoveable[0],
                    m_Crane,
                    m_CarMoveable.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarMoveable.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
        
        m_level.hasCrusher = true;
        m_level.hasCrane = false;
        m_level.hasCar = true;
        m_level.hasDumper = false;

        SetCharacters();
       
        wreckedCar = randomIndex;
    }
    /// <summary>
    /// One CraneOperate task with the crane driven (ShouldCraneMove). wreckedCar stays -1, so
    /// ChangeTask keeps the m_CarParent car instead of swapping.
    /// </summary>
    void Level4() {
        
        m_level.m_Tasks = new Task[2];
        m_level.m_Tasks[0] = Task.CraneOperate;
        m_level.m_Tasks[1] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherObjects[0],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
        
        m_level.ShouldCraneMove = true;
        m_level.hasCrusher = true;
        m_level.hasCrane = true;
        m_level.hasCar = true;
        m_level.hasDumper = false;
        
        SetCharacters();
      
    }
    /// <summary>
    /// Crush the car, then drive the dumper. The crane is hidden.
    /// </summary>
    void Level5() {
       
        m_level.m_Tasks = new Task[3];
        m_level.m_Tasks[0] = Task.CrusherCrush;
        m_level.m_Tasks[1] = Task.DumperMove;
        m_level.m_Tasks[2] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherObjects[0],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
       
        
        m_level.hasCrusher = true;
        m_level.hasCrane = false;
        m_level.hasCar = true;
        m_level.hasDumper = true;

        SetCharacters();
        
        GetComponent<StarController>().shouldCheckHit = true;
    }
    
    /// <summary>
    /// Drive a moveable car, lift it with the crane, then crush it. wreckedCar lets the crane task
    /// swap in the matching m_CarParent car.
    /// </summary>
    void Level6() {
        m_level.m_Tasks = new Task[4];
        m_level.m_Tasks[0] = Task.CarMove;
        m_level.m_Tasks[1] = Task.CraneOperate;
        m_level.m_Tasks[2] = Task.CrusherCrush;
        m_level.m_Tasks[3] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarMoveable.transform.childCount);
        for (int i = 0; i < m_CarMoveable.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarMoveable.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherObjects[0],
                    m_Crane,
                    m_CarMoveable.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarMoveable.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
        
        m_level.hasCrusher = true;
        m_level.hasCrane = true;
        m_level.hasCar = true;
        m_level.hasDumper = true;
        
        SetCharacters();

        wreckedCar = randomIndex;
       GetComponent<StarController>().shouldCheckHit = true;
    }
    
    /// <summary>
    /// Crane, crush, then dumper, using a car that starts in m_CarParent, so no swap happens.
    /// </summary>
    void Level7() {
        
        m_level.m_Tasks = new Task[4];
        m_level.m_Tasks[0] = Task.CraneOperate;
        m_level.m_Tasks[1] = Task.CrusherCrush;
        m_level.m_Tasks[2] = Task.DumperMove;
        m_level.m_Tasks[3] = Task.none;
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);

        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherObjects[0],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
       
        m_level.hasCrusher = true;
        m_level.hasCrane = true;
        m_level.hasCar = true;
        m_level.hasDumper = true;
        
        SetCharacters();

       GetComponent<StarController>().shouldCheckHit = true;
    }
    
    /// <summary>
    /// Like Level1, but only the crusher is shown and hit checking is not switched on.
    /// </summary>
    void Level8() {
        
        m_level.m_Tasks = new Task[2];
        m_level.m_Tasks[0] = Task.CrusherMove;
        m_level.m_Tasks[1] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherMoveable[0],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
        
        m_level.ShouldCrusherMove = true;
        m_level.hasCrusher = true;
        m_level.hasCrane = false;
        m_level.hasCar = false;
        m_level.hasDumper = false;
        
        SetCharacters();
    }
    
    /// <summary>
    /// Crusher drive using m_CrusherMoveable[1], which has its Rigidbody on a child.
    /// </summary>
    void Level9() {
        
        m_level.m_Tasks = new Task[2];
        m_level.m_Tasks[0] = Task.CrusherMove;
        m_level.m_Tasks[1] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarParent.transform.childCount);
        for (int i = 0; i < m_CarParent.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarParent.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherMoveable[1],
                    m_Crane,
                    m_CarParent.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
        
        
        m_level.ShouldCrusherMove = true;
        m_level.hasCrusher = true;
        m_level.hasCrane = false;
        m_level.hasCar = false;
        m_level.hasDumper = false;
        
        SetCharacters();
        GetComponent<StarController>().shouldCheckHit = true;
      
    }
    
    /// <summary>
    /// The full chain of car, crane, crusher and dumper, with the second crusher from
    /// m_CrusherObjects and a moveable car whose index is saved for the crane swap.
    /// </summary>
    void Level10() {
       
        m_level.m_Tasks = new Task[5];
        m_level.m_Tasks[0] = Task.CarMove;
        m_level.m_Tasks[1] = Task.CraneOperate;
        m_level.m_Tasks[2] = Task.CrusherCrush;
        m_level.m_Tasks[3] = Task.DumperMove;
        m_level.m_Tasks[4] = Task.none;
        
        int randomIndex = Random.Range(0, m_CarMoveable.transform.childCount);
        for (int i = 0; i < m_CarMoveable.transform.childCount; i++) {
            if (i==randomIndex) {
                m_CarMoveable.transform.GetChild (i).gameObject.SetActive (true);
                SetPlayers(
                    m_CrusherObjects[1],
                    m_Crane,
                    m_CarMoveable.transform.GetChild (i).gameObject,
                    m_Dumper);
            }
            else {
                m_CarMoveable.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetTransforms();
        
        m_level.hasCrusher = true;
        m_level.hasCrane = true;
        m_level.hasCar = true;
        m_level.hasDumper = true;
        
        SetCharacters();
        wreckedCar = randomIndex;
        GetComponent<StarController>().shouldCheckHit = true;
    }
    /// <summary>
    /// Public switch between orbit and follow camera. The next ChangeTask overrides it with its own
    /// mode.
    /// </summary>
    public void changeCamera(bool shouldOrbit){
        if (shouldOrbit) {
            cameraController.mode = EVP.VehicleCameraController.Mode.MouseOrbit;
        }
        else {
            cameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
        }
    }

    /// <summary>
    /// Aims the camera at the new vehicle and does nothing if no camera controller was found. The
    /// distance, height, damping and orbit limits come from the vehicle's EVP.VehicleViewConfig
    /// when it has one; otherwise only the target is changed.
    /// </summary>
    void ConfigureCamera(GameObject vehicle)
    {
        if (cameraController != null)
        {
            EVP.VehicleViewConfig viewConfig = vehicle.GetComponent<EVP.VehicleViewConfig>();
            if (viewConfig != null)
            {
                // When the vehicle's yaw lies between 180 and 360 degrees, the look-at point's
                // local rotation, if there is one, is reset before the camera is aimed.
                if (vehicle.transform.eulerAngles.y >= 180)
                {
                    if (vehicle.transform.eulerAngles.y < 360 && viewConfig.lookAtPoint != null)
                    {
                        viewConfig.lookAtPoint.localRotation = Quaternion.identity;
                    }
                }
                // The camera aims at the look-at point when one is set, and at the vehicle's root
                // otherwise.
                cameraController.target = (viewConfig.lookAtPoint != null) ? viewConfig.lookAtPoint : vehicle.transform;
                cameraController.targetFixedPosition = viewConfig.driverView;
                cameraController.smoothFollowSettings.distance = viewConfig.viewDistance;
                cameraController.smoothFollowSettings.height = viewConfig.viewHeight;
                cameraController.smoothFollowSettings.rotationDamping = viewConfig.viewDamping;
                cameraController.orbitSettings.distance = viewConfig.viewDistance;
                cameraController.orbitSettings.minDistance = viewConfig.viewMinDistance;
                cameraController.orbitSettings.minVerticalAngle = viewConfig.viewMinHeight;
            }
            else {
                cameraController.target = vehicle.transform;
            }
            cameraController.targetFixedPosition = vehicle.transform;
            cameraController.InitializeMouseOrbit();
            cameraController.ResetCamera();
        }
    }
}
