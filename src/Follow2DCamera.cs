/*
 * Moves the camera after the target in x and y, keeping its own z. With damping above zero it
 * eases in over about damping seconds; at zero it snaps.
 */
using UnityEngine;

namespace UnityStandardAssets._2D
{
    public class Follow2DCamera : MonoBehaviour
    {
        public Transform target;
        public float damping = 0f;

        private Vector3 currentVelocity;

        private void LateUpdate()
        {
            if (target == null)
                return;

            Vector3 targetPosition = new Vector3(target.position.x, target.position.y, transform.position.z);

            if (damping > 0f)
                transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref currentVelocity, damping);
            else
            {
                currentVelocity = Vector3.zero;
                transform.position = targetPosition;
            }
        }
    }
}
