/*
 * Marks the crane parked, once. When an object tagged Crane stays in this trigger with squared
 * speed under 0.2 and hasCar is false, it stops crane movement in the level data, decrements
 * currentTaskNo and calls ChangeTask. It then snaps the crane to the pose of a fixed child of
 * LevelObject and removes this component.
 */
using EVP;
using UnityEngine;

public class CraneParked : MonoBehaviour
{
    public GameObject levelObject;
    private LevelController levelController;
    public bool hasCar;

    void Start()
    {
        levelController = levelObject.GetComponent<LevelController>();
    }

    void Update()
    {

    }

    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Crane" && !hasCar)
        {
            if (other.gameObject.GetComponent<VehicleController>().cachedRigidbody.velocity.sqrMagnitude < 0.2f)
            {
                Debug.Log("whatthehellduddddee");
                levelController.m_level.ShouldCraneMove = false;
                levelController.m_level.currentTaskNo--;
                levelController.ChangeTask();
                levelController.m_Crane.transform.position = levelController.LevelObject.transform.GetChild(5).GetChild(1).gameObject.transform.position;
                levelController.m_Crane.transform.rotation = levelController.LevelObject.transform.GetChild(5).GetChild(1).gameObject.transform.rotation;
                DestroyScript();
            }
        }
    }
    void DestroyScript()
    {
        // Removing the component stops any further trigger checks.
        Destroy(GetComponent<CraneParked>());
    }
}
