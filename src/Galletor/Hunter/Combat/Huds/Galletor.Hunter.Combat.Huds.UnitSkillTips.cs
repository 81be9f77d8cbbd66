/*
 * Implements pointer down and up handlers whose bodies are empty, so presses are received and
 * ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.Combat.Huds
{
	public class UnitSkillTips : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
	{
		

		public void OnPointerDown(PointerEventData eventData)
		{
			
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			
		}
	}
}
