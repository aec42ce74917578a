/*
 * Completes the level task once an object tagged Crusher stays in this trigger with squared speed
 * under 0.2. It then removes this component, so it fires only once; every stay logs the other
 * object.
 */
using EVP;
using UnityEngine;

public class CrusherParked : MonoBehaviour
{
    public GameObject levelObject;
    private LevelController levelController;

    void Start()
    {
        levelController = levelObject.GetComponent<LevelController>();
    }

    void Update()
    {

    }

    public void OnTriggerStay(Collider other)
    {
        Debug.Log("morno:" + other.gameObject);
        if (other.gameObject.tag == "Crusher")
        {
            if (other.gameObject.GetComponent<VehicleController>().cachedRigidbody.velocity.sqrMagnitude < 0.2f)
            {
                levelController.taskComplete = true;
                DestroyScript();
            }
        }
    }
    void DestroyScript()
    {
        Destroy(GetComponent<CrusherParked>());
    }
}
