using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
	public partial class VipDialogView
	{
		private const float PageMoveTime = 0.3f;
		private const float PageMoveDistance = 600f;

		/// <summary>
		/// Shows the privileges of currentShowVip and hides the arrow at either end of the levels.
		/// With move the page slides in, from the left when _fromLeft is set, else from the right.
		/// </summary>
		private void CheckLRBtn (bool move)
		{
			LeftButton.gameObject.SetActive (currentShowVip > 0);
			RightButton.gameObject.SetActive (currentShowVip < StaticHttpData.Instance.VipMaxLv ());

			VipNum.SetValue (currentShowVip, false);
			VIPVo info = StaticHttpData.Instance.GetVipByVipLevel (currentShowVip);
			if (info != null) {
				SetVipInfo (info);
			}

			if (move) {
				Vector3 pos = MoveGO.transform.localPosition;
				MoveGO.transform.localPosition = new Vector3 (_fromLeft ? -PageMoveDistance : PageMoveDistance, pos.y, pos.z);
				MoveGO.transform.DOLocalMove (new Vector3 (0, pos.y, pos.z), PageMoveTime);
			}
		}

		/// <summary>
		/// Each privilege row holds its value; its Name child is the label set in Awake.
		/// </summary>
		private void SetVipInfo (VIPVo info)
		{
			VipInfo.transform.Find ("IntervalText").GetComponent<Text> ().text = info.search_time + "s";
			VipInfo.transform.Find ("FastBattleText").GetComponent<Text> ().text = info.quick_fight_num.ToString ();
			VipInfo.transform.Find ("EXPText").GetComponent<Text> ().text = info.exp_add;
			VipInfo.transform.Find ("MonthLoginText").GetComponent<Text> ().text = info.resign_num.ToString ();
			VipInfo.transform.Find ("BagOpenText").GetComponent<Text> ().text = info.open_slot_add;
			VipInfo.transform.Find ("WorldHornText").GetComponent<Text> ().text = info.horn_num.ToString ();
		}
	}
}
