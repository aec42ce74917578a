// Stand-in for EVP, the vehicle physics package (not the package itself): the vehicle, input,
// damage, camera and view settings that the game reads and writes. There is no physics: inputs
// and settings are only held, and the camera is placed on its target when reset.
using System;
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;

        public Rigidbody cachedRigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    public class VehicleStandardInput : MonoBehaviour
    {
        public VehicleController target;
    }

    public class VehicleDamage : MonoBehaviour
    {
        /// <summary>Called on each impact; ProcessImpact is on it while the component is enabled.</summary>
        public Action onImpact;
        public GameObject CentrePoint;
        public GameObject m_crusher;

        void OnEnable()
        {
            onImpact += ProcessImpact;
        }

        void OnDisable()
        {
            onImpact -= ProcessImpact;
        }

        /// <summary>Mesh deformation is the package's physics and is not rebuilt here.</summary>
        public void ProcessImpact()
        {
        }
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode { SmoothFollow, MouseOrbit }

        [Serializable]
        public class SmoothFollowSettings
        {
            public float distance = 10f;
            public float height = 5f;
            public float rotationDamping = 3f;
        }

        [Serializable]
        public class OrbitSettings
        {
            public float distance = 10f;
            public float minDistance = 5f;
            public float minVerticalAngle = -20f;
        }

        public Mode mode;
        public Transform target;
        public Transform targetFixedPosition;
        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
        public OrbitSettings orbitSettings = new OrbitSettings();

        /// <summary>Starts the orbit no closer than its minimum distance.</summary>
        public void InitializeMouseOrbit()
        {
            orbitSettings.distance = Math.Max(orbitSettings.distance, orbitSettings.minDistance);
        }

        /// <summary>Puts the camera behind and above its target.</summary>
        public void ResetCamera()
        {
            if (target != null)
            {
                transform.position = target.position + target.rotation * new Vector3(0f, smoothFollowSettings.height, -smoothFollowSettings.distance);
                transform.localRotation = target.rotation;
            }
        }
    }

    public class VehicleViewConfig : MonoBehaviour
    {
        public Transform lookAtPoint;
        public Transform driverView;
        public float viewDistance = 10f;
        public float viewHeight = 3.5f;
        public float viewDamping = 3f;
        public float viewMinDistance = 4f;
        public float viewMinHeight;
    }
}
