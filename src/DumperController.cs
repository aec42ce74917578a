/*
 * While shouldFill is set, raises GarbagePlane by 0.005 local units per frame until its y reaches
 * 1.9. The rate depends on frame rate, and clearing shouldFill leaves the plane where it stopped.
 */
using UnityEngine;

public class DumperController : MonoBehaviour
{
    public GameObject GarbagePlane;
    [HideInInspector]
    public bool isDumperFilled;
    public bool shouldFill;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (shouldFill == true)
        {
            if (GarbagePlane.transform.localPosition.y < 1.9f)
            {
                GarbagePlane.transform.localPosition = new Vector3(GarbagePlane.transform.localPosition.x, GarbagePlane.transform.localPosition.y + 0.005f, GarbagePlane.transform.localPosition.z);
            }
        }
    }
}
