/*
 * Sits on a car that the crane can carry. Its trigger callbacks set isCarCollision, which
 * CraneController reads while the car is held, and they show and enable the drop button only while
 * the car is inside an area tagged CrusherTrayArea. CraneLiftController1.TurnOn fills the
 * Rigidbody settings fields before destroying the car's body. TurnOff rebuilds a Rigidbody from
 * those fields after reparenting the car to m_parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraneDropController1 : MonoBehaviour
{
    [HideInInspector]
    public bool isCarCollision = false;
    public GameObject CraneButtonOffUI;
    public GameObject LevelObject;
    public GameObject m_parent;

    /// <summary>
    /// Saved Rigidbody settings; they hold values only after CraneLiftController1.TurnOn has copied
    /// them.
    /// </summary>
    [HideInInspector]
    public float mass;
    [HideInInspector]
    public float drag;
    [HideInInspector]
    public float angularDrag;
    [HideInInspector]
    public bool useGravity;
    [HideInInspector]
    public bool isKinematic;
    [HideInInspector]
    public RigidbodyInterpolation interpolation;
    [HideInInspector]
    public CollisionDetectionMode collisionDetectionMode;
    [HideInInspector]
    public RigidbodyConstraints constraints;
    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
        // Removes VehicleDamage's own ProcessImpact from its onImpact event, so impacts on this
        // car no longer reach that handler.
        GetComponent<EVP.VehicleDamage>().onImpact -= GetComponent<EVP.VehicleDamage>().ProcessImpact;
        CraneButtonOffUI.GetComponent<Button>().interactable = false;

    }
    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerStay(Collider other)
    {
        // Any trigger sets the flag, not only the crusher area.
        isCarCollision = true;

        if (other.gameObject.tag == "CrusherTrayArea")
        {
            CraneButtonOffUI.transform.parent.gameObject.SetActive(true);
            CraneButtonOffUI.GetComponent<Button>().interactable = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving any trigger clears the flag, even while the car is still inside another.
        isCarCollision = false;
        if (other.gameObject.tag == "CrusherTrayArea")
        {
            CraneButtonOffUI.transform.parent.gameObject.SetActive(false);
            CraneButtonOffUI.GetComponent<Button>().interactable = false;
        }
    }

    public void TurnOff()
    {
        LevelObject.GetComponent<LevelController>().m_Crane.SetActive(false);
        LevelObject.GetComponent<LevelController>().taskComplete = true;
        transform.parent = m_parent.transform;
        // Recreates the body that CraneLiftController1.TurnOn destroyed and restores the settings
        // it saved, so the car is simulated again as before.
        gameObject.AddComponent<Rigidbody>();
        GetComponent<Rigidbody>().mass = mass;
        GetComponent<Rigidbody>().drag = drag;
        GetComponent<Rigidbody>().angularDrag = angularDrag;
        GetComponent<Rigidbody>().useGravity = useGravity;
        GetComponent<Rigidbody>().isKinematic = isKinematic;
        GetComponent<Rigidbody>().interpolation = interpolation;
        GetComponent<Rigidbody>().collisionDetectionMode = collisionDetectionMode;
        GetComponent<Rigidbody>().constraints = constraints;
    }
}
