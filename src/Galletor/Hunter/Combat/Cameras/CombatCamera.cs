using UnityEngine;

namespace Galletor.Hunter.Combat.Cameras
{
    /// <summary>
    /// The combat scene's camera rig. Its place in the scene is its offset from the unit it
    /// follows, which it keeps with a smoothed move every frame.
    /// </summary>
    public class CombatCamera : MonoBehaviour
    {
        public float Smooth = 3f;

        private Transform mTarget;
        private Vector3 mOffset;

        /// <summary>
        /// Null stops following and leaves the rig where it is.
        /// </summary>
        public void Follow(Transform target)
        {
            mTarget = target;
        }

        protected void Awake()
        {
            mOffset = transform.position;
        }

        protected void LateUpdate()
        {
            // A destroyed target compares equal to null, so the rig stops with its unit.
            if (mTarget == null)
            {
                return;
            }
            transform.position = Vector3.Lerp(transform.position, mTarget.position + mOffset, Time.deltaTime * Smooth);
        }
    }
}
