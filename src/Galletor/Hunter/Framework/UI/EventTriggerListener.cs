using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.Framework.Event
{
    /// <summary>
    /// Gives a GameObject a click handler that is told which object was clicked:
    /// EventTriggerListener.Get(go).onClick = OnClick.
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
    {
        public delegate void VoidDelegate(GameObject go);

        public VoidDelegate onClick;

        /// <summary>
        /// The listener of go, added the first time it is asked for.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
                listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        /// <summary>
        /// eventData may be null when the click comes from the remote rather than a pointer.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
                onClick(gameObject);
        }
    }
}
