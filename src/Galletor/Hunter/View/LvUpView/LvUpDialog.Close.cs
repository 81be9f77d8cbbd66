using DG.Tweening;

namespace Galletor.Hunter.View.LvUpView {
	public partial class LvUpDialog {
		/// <summary>
		/// After the fade the icon of the unlocked system flies to its HUD button, then the dialog
		/// closes.
		/// </summary>
		private void asu() {
			var icon = IconImage.transform;
			icon.DOLocalMove(icon.parent.InverseTransformPoint(GetPos(_lockSystemVo.id)), 0.5f).OnComplete(CloseWithCallback);
		}
		private void asv() { DisposeWithCallback(); }
	}
}
