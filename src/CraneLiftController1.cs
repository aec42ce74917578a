/*
 * Runs the magnet on the crane hook. While a trigger contact tagged Car stays and the magnet is at
 * or above the car's origin, it shows and enables the magnet button and records that car; leaving
 * the trigger clears both. TurnOn, called through CraneController.TurnOn, parents the recorded car
 * under the magnet and hands it to CraneController. It then saves the car's Rigidbody settings
 * into the car's CraneDropController1 and destroys the body, so the car follows the hook instead
 * of being simulated.
 */
using UnityEngine;
using EVP;
using UnityEngine.UI;
using DG.Tweening;

public class CraneLiftController1 : MonoBehaviour
{
    [HideInInspector]
    public GameObject Crane;
    public GameObject magnetButtonFrameUI;
    [HideInInspector]
    public GameObject PickableObject;

    // Use this for initialization
    void Start()
    {
        // TurnOn depends on the CraneController found here.
        Crane = GetComponentInParent<CraneController>().gameObject;
        magnetButtonFrameUI.SetActive(false);
        // Called with no argument, the default of null clears the target.
        setObjectPickable();
    }
    // Update is called once per frame
    void Update()
    {

    }
    void setObjectPickable(GameObject m_Object = null)
    {
        PickableObject = m_Object;
    }
    public GameObject getObjectPickable
    {
        get { return PickableObject; }
    }
    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.tag == "Car")
        {
            // A car is recorded only while the magnet is at or above the car's origin.
            if (transform.position.y >= collision.transform.position.y)
            {
                magnetButtonFrameUI.SetActive(true);
                magnetButtonFrameUI.transform.GetChild(0).gameObject.GetComponent<Button>().interactable = true;
                setObjectPickable(collision.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.tag == "Car")
        {
            magnetButtonFrameUI.SetActive(false);
            setObjectPickable();
        }
    }

    public void TurnOn()
    {
        magnetButtonFrameUI.SetActive(false);
        Crane.GetComponent<CraneController>().CraneParking.SetActive(false);
        Crane.GetComponent<CraneController>().CraneParking.GetComponent<bl_MiniMapItem>().HideItem();
        // Requires a car recorded by OnTriggerStay; after OnTriggerExit the property is null.
        getObjectPickable.transform.parent = transform;
        Crane.GetComponent<CraneController>().PickableObject = getObjectPickable;
        // A car without a Rigidbody is still attached and handed over, but nothing is saved or
        // destroyed.
        if (getObjectPickable.GetComponent<Rigidbody>() == null)
        {
            return;
        }
        getObjectPickable.GetComponent<CraneDropController1>().CraneButtonOffUI.transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(false);
        getObjectPickable.GetComponent<CraneDropController1>().mass = getObjectPickable.GetComponent<Rigidbody>().mass;
        getObjectPickable.GetComponent<CraneDropController1>().drag = getObjectPickable.GetComponent<Rigidbody>().drag;
        getObjectPickable.GetComponent<CraneDropController1>().angularDrag = getObjectPickable.GetComponent<Rigidbody>().angularDrag;
        getObjectPickable.GetComponent<CraneDropController1>().useGravity = getObjectPickable.GetComponent<Rigidbody>().useGravity;
        getObjectPickable.GetComponent<CraneDropController1>().isKinematic = getObjectPickable.GetComponent<Rigidbody>().isKinematic;
        getObjectPickable.GetComponent<CraneDropController1>().interpolation = getObjectPickable.GetComponent<Rigidbody>().interpolation;
        getObjectPickable.GetComponent<CraneDropController1>().collisionDetectionMode = getObjectPickable.GetComponent<Rigidbody>().collisionDetectionMode;
        getObjectPickable.GetComponent<CraneDropController1>().constraints = getObjectPickable.GetComponent<Rigidbody>().constraints;


        // The body is destroyed only after every setting has been copied, which lets
        // CraneDropController1.TurnOff rebuild it.
        Destroy(getObjectPickable.GetComponent<Rigidbody>());
    }
}
