using EVP;
using UnityEngine;

/// <summary>
/// Parking spot for the drivable car; reports the task done once the car stops inside.
/// </summary>
public class CarParked : MonoBehaviour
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
        if (other.gameObject.tag == "Car")
        {
            // Squared speed below 0.2 counts as stopped.
            if (other.gameObject.GetComponent<VehicleController>().cachedRigidbody.velocity.sqrMagnitude < 0.2f)
            {
                levelController.taskComplete = true;
                DestroyScript();
            }
        }
    }
    void DestroyScript()
    {
        Destroy(GetComponent<CarParked>());
    }
}
