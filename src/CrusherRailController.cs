/*
 * Hides rail pieces as they pass through this trigger: entering a Rails-tagged collider disables
 * its mesh and its first child. On exit the mesh returns, and the first child is shown only while
 * the parent CrusherController's shouldShowRailScrap is set.
 */
using UnityEngine;

public class CrusherRailController : MonoBehaviour
{
    private CrusherController crusherController;
    // Use this for initialization
    void Start()
    {
        // OnTriggerExit reads shouldShowRailScrap from this controller, found in the parents at
        // start.
        crusherController = gameObject.GetComponentInParent<CrusherController>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Rails")
        {
            other.gameObject.GetComponent<MeshRenderer>().enabled = false;
            if (other.gameObject.transform.childCount > 0)
            {
                other.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
        }



    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Rails")
        {
            other.gameObject.GetComponent<MeshRenderer>().enabled = true;
            if (other.gameObject.transform.childCount > 0)
            {
                if (crusherController.shouldShowRailScrap == true)
                {
                    other.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    other.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
}
