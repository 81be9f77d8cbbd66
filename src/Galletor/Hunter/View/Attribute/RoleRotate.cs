/*
 * Spins a character around its vertical axis while the mouse is dragged, and treats a press
 * released within 0.1 seconds as a click passed to the parent RoleParent.
 */
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
    public class RoleRotate : MonoBehaviour
    {
        private Transform _cachedTransform;
        private bool _roate = false;

        /// <summary>
        /// Degrees per second for each unit of Mouse X; the sign reverses the drag direction.
        /// </summary>
        private const float RoatedSpeed = -600;

        private void Start()
        {
            _cachedTransform = transform;
        }

        private void FixedUpdate()
        {
            if (!Input.GetMouseButton(0))
            {
                return;
            }

            if (_roate)
            {
                // In FixedUpdate, deltaTime is the fixed step: Mouse X 0.5 at a 0.02 step turns
                // the unit by −6 degrees.
                _cachedTransform.Rotate(Vector3.up * Time.deltaTime * RoatedSpeed * Input.GetAxis("Mouse X"));
            }
        }

        private void OnMouseDown()
        {
            _roate = true;

            // A release within 0.1 seconds counts as a click, while longer holds are only drags.
            M6Main.Instance.DelayExecute(0.1f, () => {

                if (_roate == false)
                {
                    if (_cachedTransform.parent.GetComponent<RoleParent>() != null)
                    {
                        _cachedTransform.parent.GetComponent<RoleParent>().InvokeCallback();
                    }
                }
            });
        }
        private void OnMouseUp()
        {
            _roate = false;
        }
    }
}
