/*
 * Runs the crusher sequence for the car on its tray. OnEnable wires the switch box buttons, and
 * their first children, to TurnOn and TurnOff. Until a car is tracked, Update places the assigned
 * car on the tray. Once the crusher is on, Update tilts the tray, slides and tilts the car, then
 * enters a crushing phase that shows rail scrap and fills the dumper through particle scrap. After
 * 50 seconds of running time it hides the car and schedules the rail, particle and completion
 * steps; TaskComplete flags the level and removes this component.
 */
using UnityEngine;
using EVP;
using UnityEngine.UI;

public class CrusherController : MonoBehaviour
{
    private GameObject carParent;
    public GameObject car;
    public GameObject center;
    public Transform carTrayTransform;
    [HideInInspector]
    public GameObject crusherTray;
    public GameObject DumperTruck;
    [HideInInspector]
    private bool hasStarted = false;
    public bool shouldStartCrushing = false;
    public bool shouldShowRailScrap = false;
    public bool isInitialized = false;
    public bool hasCrushed = false;
    public GameObject CrusherSwitchBoxUI;
    private Button switchOn;
    private Button switchOff;
    public GameObject RustedCar;
    public GameObject gameManagerObject;
    private Animation anim;
    private PlayerController playerController;
    public GameObject[] Particles;
    /// <summary>
    /// Seconds that accumulate only while the crusher is on and a car is tracked; TurnOff pauses
    /// the count without resetting it.
    /// </summary>
    private float crushTime;
    private float crushTimeLimit = 50f;

    void OnEnable()
    {
        print("script was enabled");
        crusherTray = carTrayTransform.parent.gameObject;
        HideParticleScrap();
        switchOn = CrusherSwitchBoxUI.transform.GetChild(0).gameObject.GetComponent<Button>();
        switchOff = CrusherSwitchBoxUI.transform.GetChild(1).gameObject.GetComponent<Button>();
        switchOn.onClick.AddListener(TurnOn);
        switchOff.onClick.AddListener(TurnOff);
        CrusherSwitchBoxUI.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Button>().onClick.AddListener(TurnOn);
        CrusherSwitchBoxUI.transform.GetChild(1).GetChild(0).gameObject.GetComponent<Button>().onClick.AddListener(TurnOff);
        anim = GetComponent<Animation>();
    }
    void Start()
    {
    }
    void Update()
    {
        // Runs every frame once the limit is reached; carParent is set by then, because time
        // accumulates only while a car is tracked.
        if (crushTime >= crushTimeLimit)
        {
            hasCrushed = true;
            shouldStartCrushing = true;
            carParent.SetActive(false);
        }
        // The crusher sound follows hasStarted each frame.
        gameManagerObject.GetComponentInParent<SoundManager>().CarCrusherSound(hasStarted);
        if (hasStarted == true && carParent != null)
        {
            crushTime += Time.deltaTime;
            if (shouldStartCrushing == false)
            {
                float crusherAngle = crusherTray.transform.localEulerAngles.x;
                // Angles are normalized into -180 to 180; for example, 340 reads as -20.
                crusherAngle = crusherAngle > 180 ? crusherAngle - 360 : crusherAngle;
                float carAngle = carParent.transform.localEulerAngles.x;
                carAngle = carAngle > 180 ? carAngle - 360 : carAngle;
                // Past the -45 limit the tilt ends and crushing starts.
                if (crusherAngle > -45)
                {
                    crusherTray.transform.localEulerAngles = new Vector3(crusherAngle - 0.1f, crusherTray.transform.localEulerAngles.y, crusherTray.transform.localEulerAngles.z);
                    // From -19 degrees down, the car first slides along its forward axis at one
                    // unit per second until its x passes center's, and the rest of the frame is
                    // skipped.
                    if (crusherAngle <= -19)
                    {
                        if (center.transform.position.x >= carParent.transform.position.x)
                        {
                            carParent.transform.Translate(new Vector3(0, 0, 1) * Time.deltaTime);
                            return;
                        }
                    }
                    // Above -19 degrees the car tilts along with the tray; below it, with the car
                    // past center, crushing begins.
                    if (crusherAngle >= -19)
                    {
                        carParent.transform.localEulerAngles = new Vector3(carAngle - 0.1f, carParent.transform.localEulerAngles.y, carParent.transform.localEulerAngles.z);
                    }
                    else
                    {
                        shouldStartCrushing = true;
                    }
                    return;
                }
                else
                {
                    shouldStartCrushing = true;
                }
            }
            else
            {
                // Without a dumper, the crushing phase does nothing further.
                if (DumperTruck == null)
                {
                    return;
                }
                if (isInitialized == false)
                {
                    ShowRail();
                    // Particle scrap starts 6 seconds later, and only if the crusher is still on
                    // at that time.
                    Invoke("SetParticleScrap", 6);
                    isInitialized = true;
                }
                if (hasCrushed == true)
                {
                    carParent.SetActive(false);
                    // Rail scrap hides at 3 seconds, particles at 8.9 and completion runs at 9.1,
                    // so the scrap is cleared before TaskComplete removes this component.
                    Invoke("HideRail", 3f);
                    Invoke("HideParticleScrap", 8.9f);
                    Invoke("TaskComplete", 9.1f);
                }
            }
        }
        else if (carParent == null && car != null)
        {
            carParent = car;
            print("car" + car);
            // On the first frame with a car assigned, the car is placed at the tray's pose; the
            // rusted car is then raised 2.5 units along its own up axis.
            carParent.transform.position = carTrayTransform.position;
            carParent.transform.rotation = carTrayTransform.rotation;
            if (carParent == RustedCar)
            {
                Debug.Log("me");
                carParent.transform.Translate(new Vector3(0f, 2.5f));
            }
        }
    }
    void TurnOn()
    {
        // On level 6, switching on completes the task at once and skips crushing.
        if (LevelManager.LevelNumber == 6)
        {
            TaskComplete();
        }
        else
        {
            hasStarted = true;
            if (anim.isPlaying == false)
            {
                anim.Play();
            }
            // When resuming after TurnOff in a phase that has already started, particle scrap
            // shows at once instead of waiting for the delayed call.
            if (isInitialized == true)
            {
                SetParticleScrap();
            }
        }
    }
    void TurnOff()
    {
        hasStarted = false;
        if (anim.isPlaying == true)
        {
            anim.Stop();
        }
        // Particles hide half a second after switching off.
        Invoke("HideParticleScrap", 0.5f);

        if (carParent != null)
        {
            // Removes the car's VehicleDamage ProcessImpact handler from its onImpact event.
            carParent.GetComponentInChildren<VehicleDamage>().onImpact -= carParent.GetComponentInChildren<VehicleDamage>().ProcessImpact;
        }
    }
    void ShowRail()
    {
        shouldShowRailScrap = true;
    }
    void HideRail()
    {
        shouldShowRailScrap = false;
    }
    void SetParticleScrap()
    {
        // A delayed call that lands after TurnOff does nothing.
        if (hasStarted == true)
        {
            DumperTruck.GetComponent<DumperController>().shouldFill = true;
            for (int i = 0; i < Particles.Length; i++)
            {
                Particles[i].SetActive(true);
            }
        }
    }
    void HideParticleScrap()
    {
        for (int i = 0; i < Particles.Length; i++)
        {
            Particles[i].SetActive(false);
        }
        // DumperTruck may be unassigned, a case Update also guards against.
        if (DumperTruck != null)
        {
            DumperTruck.GetComponent<DumperController>().shouldFill = false;
        }
    }
    public void TaskComplete()
    {
        Debug.Log("wanna");
        if (anim.isPlaying == true)
        {
            anim.Stop();
        }
        // The level controller is reached through the PlayerController found in the parents.
        playerController = GetComponentInParent<PlayerController>();
        playerController.m_levelController.taskComplete = true;

        DestroyScript();
    }
    void DestroyScript()
    {
        Destroy(GetComponent<CrusherController>());
    }
}
