using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog {
	public partial class GameSettingDialog
	{
		private const float SwitchKnobX = 30f;
		private const float SwitchMoveTime = 0.15f;

		/// <summary>
		/// Draws one switch: its knob sits right when on and left when off, and an off switch is
		/// greyed. With animate the knob slides there instead of jumping.
		/// </summary>
		private void SetApplyBtn (bool isOpen, GameObject btn, bool animate)
		{
			Transform knob = btn.transform.Find ("Image");
			Vector3 pos = knob.localPosition;
			Vector3 target = new Vector3 (isOpen ? SwitchKnobX : -SwitchKnobX, pos.y, pos.z);
			if (animate) {
				knob.DOLocalMove (target, SwitchMoveTime);
			} else {
				knob.localPosition = target;
			}
			btn.GetComponent<Image> ().material = isOpen ? null : Resources.Load<Material> ("Materials/Grey Material");
		}
	}
}
