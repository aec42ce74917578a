/*
 * Completes the level task once an object tagged Dumper stays in this trigger with squared speed
 * under 0.2, about 0.45 units per second. It then removes this component, so it fires only once.
 */
using EVP;
using UnityEngine;

public class DumperParked : MonoBehaviour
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
        Debug.Log("clockcodcmds");
        if (other.gameObject.tag == "Dumper")
        {
            if (other.gameObject.GetComponent<VehicleController>().cachedRigidbody.velocity.sqrMagnitude < 0.2f)
            {
                Debug.Log("Dumper");
                levelController.taskComplete = true;
                DestroyScript();
            }
        }
    }
    void DestroyScript()
    {
        Destroy(GetComponent<DumperParked>());
    }
}
