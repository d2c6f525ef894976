// Stand-in for the EVP vehicle physics asset: a car that speeds up, brakes, reverses and turns from its
// input flags, its damage and view settings, and a camera that follows it from behind and above.
using System;
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        const float acceleration = 5;
        const float maxSpeed = 30;
        const float maxReverseSpeed = 10;
        const float turnRate = 45;

        public float speed;

        /// <summary>
        /// Moves the transform directly each frame from the input flags, so the Rigidbody and
        /// colliders play no part; the real vehicle controller drives the car through physics
        /// instead.
        /// </summary>
        void Update()
        {
            var input = GetComponent<VehicleStandardInput>();
            float step = acceleration * Time.deltaTime;
            if (input.isAccel)
            {
                speed = Math.Min(speed + step, maxSpeed);
            }
            else if (input.isBack)
            {
                speed = Math.Max(speed - step, -maxReverseSpeed);
            }
            else
            {
                speed = speed > 0 ? Math.Max(speed - step, 0) : Math.Min(speed + step, 0);
            }
            if (input.isLeft)
            {
                transform.Rotate(0, -turnRate * Time.deltaTime, 0);
            }
            if (input.isRight)
            {
                transform.Rotate(0, turnRate * Time.deltaTime, 0);
            }
            transform.position += transform.forward * speed * Time.deltaTime;
        }
    }

    public class VehicleStandardInput : MonoBehaviour
    {
        public float forwardInput;
        public float reverseInput;
        public float steerInput;
        public bool isAccel;
        public bool isBack;
        public bool isLeft;
        public bool isRight;
    }

    public class VehicleDamage : MonoBehaviour
    {
        public bool isModif;
    }

    public class VehicleViewConfig : MonoBehaviour
    {
        public Transform lookAtPoint;
        public Transform driverView;
        public float viewDistance = 10;
        public float viewHeight = 3.5f;
        public float viewDamping = 3;
        public float viewMinDistance = 3;
        public float viewMinHeight;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        [Serializable]
        public class SmoothFollowSettings
        {
            public float distance = 10;
            public float height = 5;
            public float rotationDamping = 3;
        }

        [Serializable]
        public class OrbitSettings
        {
            public float distance = 10;
            public float minDistance = 3;
            public float minVerticalAngle;
        }

        public Transform target;
        public Transform targetFixedPosition;
        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
        public OrbitSettings orbitSettings = new OrbitSettings();

        public void ResetCamera()
        {
            if (target != null)
            {
                transform.position = target.position - target.forward * smoothFollowSettings.distance + new Vector3(0, smoothFollowSettings.height, 0);
                transform.LookAt(target.position);
            }
        }

        void LateUpdate()
        {
            ResetCamera();
        }
    }
}
