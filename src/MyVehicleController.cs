using EVP;
using UnityEngine;

/// <summary>
/// Sits beside VehicleStandardInput and drives its target from the on-screen controls; LevelController
/// clears IsInitialized whenever the driven vehicle changes.
/// </summary>
public class MyVehicleController : MonoBehaviour
{
    [HideInInspector]
    public bool IsInitialized;
    /// <summary>
    /// One control set for each steering mode, indexed by GameManager.CurrentSteeringMode.
    /// </summary>
    public GameObject[] SteeringControls;
    private bool isSteerLeftPressed;
    private bool isSteerRightPressed;
    private bool isAcceleratePressed;
    private bool isBrakePressed;

    void Update()
    {
        if (IsInitialized == false)
        {
            // A new vehicle starts with nothing held and the controls of the chosen mode.
            isSteerLeftPressed = false;
            isSteerRightPressed = false;
            isAcceleratePressed = false;
            isBrakePressed = false;
            for (int i = 0; i < SteeringControls.Length; i++)
            {
                SteeringControls[i].SetActive(i == GameManager.CurrentSteeringMode);
            }
            IsInitialized = true;
        }
        VehicleController target = GetComponent<VehicleStandardInput>().target;
        if (target != null)
        {
            target.steerInput = (isSteerRightPressed ? 1f : 0f) - (isSteerLeftPressed ? 1f : 0f);
            target.throttleInput = isAcceleratePressed ? 1f : 0f;
            target.brakeInput = isBrakePressed ? 1f : 0f;
        }
    }

    public void SteerLeftPressed(bool isPressed)
    {
        isSteerLeftPressed = isPressed;
    }

    public void SteerRightPressed(bool isPressed)
    {
        isSteerRightPressed = isPressed;
    }

    public void AcceleratePressed(bool isPressed)
    {
        isAcceleratePressed = isPressed;
    }

    public void BrakePressed(bool isPressed)
    {
        isBrakePressed = isPressed;
    }
}
