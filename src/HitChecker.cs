/*
 * Flags a hit on the level's StarController when the object carrying this script is the vehicle
 * currently targeted by input and touches anything but the ground.
 */
using EVP;
using UnityEngine;

public class HitChecker : MonoBehaviour {

    public GameObject LevelObject;
    public GameObject vehicleManagerObject;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnCollisionEnter(Collision col)
    {
        // Crane contacts with the car or the crusher tray are ignored before the hit test.
        if (this.gameObject.tag == "Crane")
        {
            if (col.gameObject.tag == "Car" || col.gameObject.tag == "CrusherTrayArea")
            {
                return;
            }
        }
        if (vehicleManagerObject != null && vehicleManagerObject.GetComponent<VehicleStandardInput>().target != null && this.gameObject == vehicleManagerObject.GetComponent<VehicleStandardInput>().target.gameObject && col.gameObject.tag != "Ground")
        {
            LevelObject.GetComponent<StarController>().hasHit = true;
        }
    }
}
