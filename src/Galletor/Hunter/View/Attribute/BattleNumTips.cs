/*
 * Shows the sibling object named Intro while a pointer is held on this element and hides it again
 * on release. Both handlers find Intro through the parent transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.View.Attribute{
    public class BattleNumTips : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

        public void OnPointerDown (PointerEventData eventData)
        {
            transform.parent.Find("Intro").gameObject.SetActive(true);
        }

        public void OnPointerUp (PointerEventData eventData)
        {
            transform.parent.Find("Intro").gameObject.SetActive(false);
        }
    }
}
