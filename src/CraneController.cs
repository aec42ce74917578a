/*
 * Moves a crane's four axes from UI sliders every frame. OnEnable chains Rotate, Forward, Lift and
 * Elevate onto one delegate in that order, and Update calls it after setting the Rigidbody
 * constraints. Each axis reads its slider value as a signed per-frame step and applies the step
 * only if the result stays inside that axis's min and max. While isCollision is set, an axis moves
 * only once its slider's sign has differed from its last nonzero sign. The press handlers count
 * held sliders and freeze the body while any is held, and isCarChild, set by TurnOn and cleared by
 * TurnOff, changes how collisions set isCollision.
 */
using UnityEngine;
using EVP;
using UnityEngine.UI;
using DG.Tweening;

public class CraneController : MonoBehaviour
{
    //Main Generic Object
    private delegate void CraneControllerDelegate();
    /// <summary>
    /// Multicast delegate that holds the four axis methods; Update calls them in the order OnEnable
    /// added them.
    /// </summary>
    private CraneControllerDelegate craneControllerDelegate;
    /// <summary>
    /// Supplies the SoundManager that the press handlers switch on and off.
    /// </summary>
    public GameObject gameManagerObject;

    //Rotating Object CurrentState
    [HideInInspector]
    public GameObject PickableObject;
    /// <summary>
    /// CraneLiftController1.TurnOn hides this object and its minimap item when a car is taken.
    /// </summary>
    [HideInInspector]
    public GameObject CraneParking;
    /// <summary>
    /// Degrees added per frame at full slider deflection; Rotate multiplies it by the slider value.
    /// </summary>
    public float rotationSpeed = 2f;
    public GameObject CraneUI;
    [Header("Rotate")]
    public GameObject RotatingObject;
    public GameObject RotatingObjectUI;
    /// <summary>
    /// Yaw limits in degrees, checked against the angle after it is normalized into the range -180
    /// to 180.
    /// </summary>
    public float minRotation = -70f;
    public float maxRotation = 70f;
    /// <summary>
    /// Last nonzero slider sign: 1 after a negative value, 2 after a positive one. Because it
    /// starts at 1, the first positive move counts as a change.
    /// </summary>
    private int previousRotateDirection = 1;
    /// <summary>
    /// Set during contact once the slider sign differs from previousRotateDirection, which lets the
    /// arm back out of contact; cleared on any frame without contact.
    /// </summary>
    private bool hasRotateDirectionChanged = false;

    //Forward Moving CurrentState
    [Header("Forward")]
    public GameObject ForwardObject1;
    public GameObject ForwardObject2;
    public GameObject ForwardObject3;
    public GameObject ForwardObjectUI;
    public float forwardSpeed = 2f;
    /// <summary>
    /// Local z limits shared by all three telescoping sections. A step that would leave them is
    /// passed to the next section instead of being clamped.
    /// </summary>
    public float minForward = 2.71f;
    public float maxForward = 8f;
    /// <summary>
    /// Same sign tracking as the rotate fields, applied to the forward slider.
    /// </summary>
    private int previousForwardDirection = 1;
    private bool hasForwardDirectionChanged = false;

    //FrontLift CurrentState
    [Header("Lift")]
    public GameObject LiftObject;
    public GameObject LiftObjectUI;
    public float liftSpeed = 2f;
    /// <summary>
    /// Limits on LiftObject's local y scale.
    /// </summary>
    public float minLift = 1f;
    public float maxLift = 3f;
    private int previousLiftDirection = 1;
    private bool hasLiftDirectionChanged = false;

    //Magnet Elevate CurrentState
    [Header("Elevate")]
    public GameObject ElevatingObject;
    public GameObject ElevatingObjectUI;
    public float elevationSpeed = 2f;
    public float minElevation = -35f;
    /// <summary>
    /// Has no initializer, so the upper pitch limit is 0 unless set in the Inspector, which gives a
    /// range of -35 to 0 degrees.
    /// </summary>
    public float maxElevation;
    private int previousElevateDirection = 1;
    private bool hasElevateDirectionChanged = false;

    [HideInInspector]
    public bool isCarCollision = false;
    /// <summary>
    /// Set by the collision callbacks; while it is true, each axis moves only after its slider
    /// reverses.
    /// </summary>
    bool isCollision = false;
    /// <summary>
    /// Read by Update every frame to choose between FreezeAll and no constraints.
    /// </summary>
    bool shouldRigidbodyFreeze = false;
    /// <summary>
    /// Number of sliders currently pressed; each press adds one and each release removes one.
    /// </summary>
    int heldSliders = 0;
    /// <summary>
    /// True between TurnOn and TurnOff, while a car hangs from the magnet.
    /// </summary>
    bool isCarChild = false;
    int previousDirection;
    // Use this for initialization
    void OnEnable()
    {
        // Registers the axis methods; Update runs them in this order each frame.
        CraneUI.SetActive(true);
        craneControllerDelegate += Rotate;
        craneControllerDelegate += Forward;
        craneControllerDelegate += Lift;
        craneControllerDelegate += Elevate;
    }
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (shouldRigidbodyFreeze)
        {
            // The constraints are overwritten every frame, so releasing every slider also clears
            // any constraints set elsewhere.
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

        }
        else
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
        // The check skips the call when no axis method has been registered.
        if (craneControllerDelegate != null)
        {
            craneControllerDelegate();
        }
    }
    void OnCollisionStay(Collision collision)
    {
        // With a car held, contact with the car itself does not count, but the car's own trigger
        // contact, copied from its CraneDropController1, does. That check runs last, so it wins.
        if (isCarChild == true)
        {
            isCarCollision = PickableObject.GetComponent<CraneDropController1>().isCarCollision;
            if (collision.gameObject == PickableObject)
            {
                isCollision = false;
            }
            if (isCarCollision == true)
            {
                isCollision = true;
            }
        }
        else
        {
            // Without a car, any contact blocks the axes.
            isCollision = true;
        }
    }
    void OnCollisionExit(Collision collision)
    {
        // This clears the flag on any exit, even if other contacts remain; the next
        // OnCollisionStay sets it again.
        isCollision = false;
    }
    public void Rotate()
    {
        // The value is 0 after release, because each press handler resets its slider.
        float direction = RotatingObjectUI.GetComponent<Slider>().value;
        if (!isCollision)
        {
            hasRotateDirectionChanged = false;
        }
        if (direction < 0)
        {
            if (previousRotateDirection != 1)
            {
                hasRotateDirectionChanged = true;
            }
            previousRotateDirection = 1;
        }
        else if (direction > 0)
        {
            if (previousRotateDirection != 2)
            {
                hasRotateDirectionChanged = true;
            }
            previousRotateDirection = 2;
        }
        // Example: y at 350, slider -0.5 and speed 2 give 349, which normalizes to -11 and lies
        // inside -70 to 70, so it is applied. A step past a limit is dropped whole, so the arm can
        // stop up to one step short of the limit.
        if (!isCollision || hasRotateDirectionChanged)
        {
            float newRotation = RotatingObject.transform.localEulerAngles.y + (direction * rotationSpeed);
            newRotation = newRotation > 180 ? newRotation - 360 : newRotation;
            if (newRotation >= minRotation && newRotation <= maxRotation)
            {
                RotatingObject.transform.localEulerAngles = new Vector3(RotatingObject.transform.localEulerAngles.x, newRotation, RotatingObject.transform.localEulerAngles.z);
            }
        }
    }
    public void Forward()
    {
        float direction = ForwardObjectUI.GetComponent<Slider>().value;
        if (!isCollision)
        {
            hasForwardDirectionChanged = false;
        }
        if (direction < 0)
        {
            if (previousForwardDirection != 1)
            {
                hasForwardDirectionChanged = true;
            }
            previousForwardDirection = 1;
        }
        else if (direction > 0)
        {
            if (previousForwardDirection != 2)
            {
                hasForwardDirectionChanged = true;
            }
            previousForwardDirection = 2;
        }

        if (!isCollision || hasForwardDirectionChanged)
        {
            // Extending moves section 1 first. Section 2, then section 3, takes the step only when
            // the section before it would pass maxForward. Vector3.zero marks a section that is
            // not to move.
            if (direction >= 0)
            {
                // Each step also raises y by 0.065 per unit of z. Example: speed 2 and slider 0.5
                // give a step of (0, 0.065, 1); section 1 at z 7.5 would reach 8.5, past 8, so
                // section 2 takes the step instead.
                Vector3 newPosition1 = ForwardObject1.transform.localPosition + new Vector3(0, 0.065f, 1) * direction * forwardSpeed;
                Vector3 newPosition2 = Vector3.zero;
                Vector3 newPosition3 = Vector3.zero;
                if (newPosition1.z >= minForward && newPosition1.z <= maxForward)
                {
                    ForwardObject1.transform.localPosition = newPosition1;
                    newPosition2 = Vector3.zero;
                    newPosition3 = Vector3.zero;
                }
                else if (newPosition1.z > maxForward)
                {
                    newPosition2 = ForwardObject2.transform.localPosition + new Vector3(0, 0.065f, 1) * direction * forwardSpeed;
                }
                if (newPosition2 != Vector3.zero)
                {
                    if (newPosition2.z >= minForward && newPosition2.z <= maxForward)
                    {
                        ForwardObject2.transform.localPosition = newPosition2;
                        newPosition3 = Vector3.zero;
                    }
                    else if (newPosition2.z > maxForward)
                    {
                        newPosition3 = ForwardObject3.transform.localPosition + new Vector3(0, 0.065f, 1) * direction * forwardSpeed;
                    }
                }
                if (newPosition3 != Vector3.zero && (newPosition3.z >= minForward && newPosition3.z <= maxForward))
                {
                    ForwardObject3.transform.localPosition = newPosition3;
                }
            }
            else
            {
                Vector3 newPosition1 = Vector3.zero;
                Vector3 newPosition2 = Vector3.zero;
                // Retracting runs the other way: section 3 moves first, and section 2, then
                // section 1, takes the step only once the section before it would drop below
                // minForward.
                Vector3 newPosition3 = ForwardObject3.transform.localPosition + new Vector3(0, 0.065f, 1) * direction * forwardSpeed;
                if (newPosition3.z >= minForward && newPosition3.z <= maxForward)
                {
                    ForwardObject3.transform.localPosition = newPosition3;
                    newPosition2 = Vector3.zero;
                    newPosition1 = Vector3.zero;
                }
                else if (newPosition3.z < minForward)
                {
                    newPosition2 = ForwardObject2.transform.localPosition + new Vector3(0, 0.065f, 1) * direction * forwardSpeed;
                }
                if (newPosition2 != Vector3.zero)
                {
                    if (newPosition2.z >= minForward && newPosition2.z <= maxForward)
                    {
                        ForwardObject2.transform.localPosition = newPosition2;
                        newPosition1 = Vector3.zero;
                    }
                    else if (newPosition2.z < minForward)
                    {
                        newPosition1 = ForwardObject1.transform.localPosition + new Vector3(0, 0.065f, 1) * direction * forwardSpeed;
                    }
                }
                if (newPosition1 != Vector3.zero && (newPosition1.z >= minForward && newPosition1.z <= maxForward))
                {
                    ForwardObject1.transform.localPosition = newPosition1;
                }
            }
        }

    }

    public void Lift()
    {
        float direction = LiftObjectUI.GetComponent<Slider>().value;
        if (!isCollision)
        {
            hasLiftDirectionChanged = false;
        }
        if (direction < 0)
        {
            if (previousLiftDirection != 1)
            {
                hasLiftDirectionChanged = true;
            }
            previousLiftDirection = 1;
        }
        else if (direction > 0)
        {
            if (previousLiftDirection != 2)
            {
                hasLiftDirectionChanged = true;
            }
            previousLiftDirection = 2;
        }
        if (!isCollision || hasLiftDirectionChanged)
        {
            // As in Rotate, a step that falls out of range is skipped, not clamped.
            float newScale = LiftObject.transform.localScale.y + (direction * liftSpeed);
            if (newScale >= minLift && newScale <= maxLift)
            {
                LiftObject.transform.localScale = new Vector3(LiftObject.transform.localScale.x, newScale, LiftObject.transform.localScale.z);
                // Divides the first child's local y scale by its world y scale, so the child keeps
                // a world height scale of 1 as the parent stretches. Example: the parent goes from
                // 2 to 2.5 with child local 0.5, giving world 1.25; the new local becomes 0.4,
                // which brings world back to 1.
                LiftObject.transform.GetChild(0).localScale = new Vector3(LiftObject.transform.GetChild(0).localScale.x, LiftObject.transform.GetChild(0).localScale.y / LiftObject.transform.GetChild(0).lossyScale.y, LiftObject.transform.GetChild(0).localScale.z);
            }
        }
    }

    public void Elevate()
    {
        float direction = ElevatingObjectUI.GetComponent<Slider>().value;
        if (!isCollision)
        {
            hasElevateDirectionChanged = false;
        }
        if (direction < 0)
        {
            if (previousElevateDirection != 1)
            {
                hasElevateDirectionChanged = true;
            }
            previousElevateDirection = 1;
        }
        else if (direction > 0)
        {
            if (previousElevateDirection != 2)
            {
                hasElevateDirectionChanged = true;
            }
            previousElevateDirection = 2;
        }
        if (!isCollision || hasElevateDirectionChanged)
        {
            // Pitch is normalized the same way as yaw, so the range check works for negative
            // angles.
            float newElevation = ElevatingObject.transform.localEulerAngles.x + (direction * elevationSpeed);
            newElevation = newElevation > 180 ? newElevation - 360 : newElevation;
            if (newElevation >= minElevation && newElevation <= maxElevation)
            {
                ElevatingObject.transform.localEulerAngles = new Vector3(newElevation, ElevatingObject.transform.localEulerAngles.y, ElevatingObject.transform.localEulerAngles.z);
                // GetComponentInParent searches the object itself first, so this resolves to
                // LiftObject's own transform.
                GameObject CraneParent = LiftObject.GetComponentInParent<Transform>().gameObject;
                // Sets LiftObject's pitch to the opposite of the boom's. Example: an elevation of
                // -10 reads back as 350, so LiftObject gets -350, which equals 10 degrees.
                CraneParent.transform.localEulerAngles = new Vector3(-ElevatingObject.transform.localRotation.eulerAngles.x, CraneParent.transform.localRotation.eulerAngles.y, CraneParent.transform.localRotation.eulerAngles.z);
            }
        }
    }

    /// <summary>
    /// Press and release handlers for the rotate slider; releasing resets the slider to 0 so the
    /// axis stops, ends the sound and unfreezes the body once no slider is held.
    /// </summary>
    public void RotatePressed(bool isPressed)
    {
        if (isPressed == false)
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(false);
            RotatingObjectUI.GetComponent<Slider>().value = 0;
            // The body stays frozen while another slider is still held.
            shouldRigidbodyFreeze = --heldSliders > 0;
        }
        else
        {
            // Counting each press lets overlapping holds keep the freeze. Example: holding rotate
            // and lift makes heldSliders 2; releasing rotate leaves 1, so the body stays frozen.
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(true);
            heldSliders++;
            shouldRigidbodyFreeze = true;
        }
    }
    /// <summary>
    /// Same press and release bookkeeping as RotatePressed, for the forward slider.
    /// </summary>
    public void ForwardPressed(bool isPressed)
    {
        if (isPressed == false)
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(false);
            ForwardObjectUI.GetComponent<Slider>().value = 0;
            shouldRigidbodyFreeze = --heldSliders > 0;
        }
        else
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(true);
            heldSliders++;
            shouldRigidbodyFreeze = true;
        }
    }
    /// <summary>
    /// Same press and release bookkeeping as RotatePressed, for the lift slider.
    /// </summary>
    public void LiftPressed(bool isPressed)
    {
        if (isPressed == false)
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(false);
            LiftObjectUI.GetComponent<Slider>().value = 0;
            shouldRigidbodyFreeze = --heldSliders > 0;
        }
        else
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(true);
            heldSliders++;
            shouldRigidbodyFreeze = true;
        }
    }
    /// <summary>
    /// Same press and release bookkeeping as RotatePressed, for the elevate slider.
    /// </summary>
    public void ElevatePressed(bool isPressed)
    {
        if (isPressed == false)
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(false);
            ElevatingObjectUI.GetComponent<Slider>().value = 0;
            shouldRigidbodyFreeze = --heldSliders > 0;
        }
        else
        {
            gameManagerObject.GetComponent<SoundManager>().PlayCraneOperateSound(true);
            heldSliders++;
            shouldRigidbodyFreeze = true;
        }
    }

    /// <summary>
    /// CraneLiftController1.TurnOn parents the car under the magnet and sets PickableObject here;
    /// isCarChild then makes OnCollisionStay consult that car.
    /// </summary>
    public void TurnOn()
    {
        GetComponentInChildren<CraneLiftController1>().TurnOn();
        isCarChild = true;
    }
    /// <summary>
    /// Needs the PickableObject set by an earlier TurnOn; the car's CraneDropController1 detaches
    /// the car and rebuilds its Rigidbody.
    /// </summary>
    public void TurnOff()
    {
        PickableObject.GetComponent<CraneDropController1>().TurnOff();
        isCarChild = false;
    }
}
