// Stand-in for the truck controls asset (namespace TruckControls): the follow camera's settings and the truck's sound component.
using UnityEngine;

namespace TruckControls {
    public class CarCameras : MonoBehaviour {
        public Transform target;
        public Camera mycamera;
        public float distance = 10f;
        public float height = 5f;
        public float yawAngle;
        public float pitchAngle;
        public float rotationDamping;
        public float heightDamping;
        public float OrbitAngle;
        public bool MayOrbit;
        public float PauseFollowTime;

        // Keeps behind the target at distance and height, turned by yawAngle, looking at it.
        void Update() {
            if (target == null) return;
            Quaternion around = Quaternion.Euler(pitchAngle, target.eulerAngles.y + yawAngle, 0f);
            transform.position = target.position + around * (Vector3.back * distance) + Vector3.up * height;
            transform.LookAt(target);
        }
    }

    public class SoundController : MonoBehaviour {
    }
}
