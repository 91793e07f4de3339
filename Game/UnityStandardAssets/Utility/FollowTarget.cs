using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);


        /// <summary>
        /// LateUpdate runs after every Update, so the target's final position for the frame is
        /// used.
        /// </summary>
        private void LateUpdate()
        {
            // Set the position of the camera's transform to be the same as the target's.
            transform.position = target.position + offset;
        }
    }
}
