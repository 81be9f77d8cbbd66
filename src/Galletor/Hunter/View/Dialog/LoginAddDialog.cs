/*
 * Shows the rewards and resign price for a login award and closes on confirm. Init stores the
 * award and callback, then ShowItem clears the item panel and rebuilds it. It adds one icon each
 * for nonzero gold, diamond and exp, sets the price from ActivityController's resign values, and
 * adds icons parsed from the award's item string. CreateUi instantiates each icon under the panel
 * and RemoveAllChild empties it, so a second Init redraws from scratch. Awake fills the fixed
 * captions from the language table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Model.VO.Common;
using DG.Tweening;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Dialog {
	[RequirePrefab("GUI/Dialog/LoginAddDialog")]
	public class LoginAddDialog : DialogBase {
		public Text PriceText;
		public Button OKBtn;
		public Button CancelBtn;
		public GameObject ItemListPanel;
		private LoginAwardVO info;
		private List<PackageInfoVO> ItemList;
		private Action CallBack;
		/// <summary>
		/// Listeners on OK are cleared before adding, so repeated Init calls leave a single
		/// CloseView handler.
		/// </summary>
		public void Init (LoginAwardVO LoginInfo, Action callback) {
			info = LoginInfo;
			CallBack = callback;
			ShowItem ();           
			OKBtn.onClick.RemoveAllListeners ();
			OKBtn.onClick.AddListener (CloseView);
		}

		private void ShowItem () {
			// Icons from an earlier Init must go first, because the child count below also caps
			// how many item icons are added.
			RemoveAllChild (ItemListPanel);
			if (info.gold != 0) {
				GameObject g = CreateUi ("GUI/Dialog/GetItemIcon", ItemListPanel);
				g.transform.Find ("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load ("icon/common/icon_gold_60x60", typeof (Sprite)) as Sprite;
				g.transform.Find ("Text").GetComponent<Text> ().text = string.Format ("×{0}", info.gold);
			}
			if (info.diamond != 0) {
				GameObject g = CreateUi ("GUI/Dialog/GetItemIcon", ItemListPanel);
				g.transform.Find ("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load ("icon/common/icon_diamond_60x60", typeof (Sprite)) as Sprite;
				g.transform.Find ("Text").GetComponent<Text> ().text = string.Format ("×{0}", info.diamond);
			}
			if (info.exp != 0) {
				GameObject g = CreateUi ("GUI/Dialog/GetItemIcon", ItemListPanel);
				g.transform.Find ("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load ("icon/common/icon_EXP_60x60", typeof (Sprite)) as Sprite;
				g.transform.Find ("Text").GetComponent<Text> ().text = string.Format ("×{0}", info.exp);
			}
			Debug.Log ("ActivityController.Instance.resignDiamond=" + ActivityController.Instance.resignDiamond + ",ActivityController.Instance.resignNum=" + ActivityController.Instance.resignNum);
			int Money = 0;
			MonoBehaviour.print ("有没有进行计算");
			// Price of the next resign is the cost per resign times the resign count plus one;
			// resignDiamond 20 and resignNum 2 give 60.
			Money =  ActivityController.Instance.resignDiamond * (ActivityController.Instance.resignNum + 1);
			MonoBehaviour.print ("有没有更新显示呢");
			PriceText.GetComponent<Text>().text = string.Format("{0}",Money);
			// The item string holds entries split by ';', each 'id_num' or 'id_num_level';
			// '1001_3;1002_1_5' yields item 1001 ×3 and item 1002 ×1 at level 5. Non-numeric parts
			// make int.Parse throw.
			if (info.item != string.Empty) {
				ItemList = new List<PackageInfoVO> ();

				string[] ary = info.item.Split (new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < ary.Length; i++) {
					string[] temp = ary[i].Split (new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
					PackageInfoVO vo = new PackageInfoVO ();
					vo.itemId = int.Parse (temp[0]);
					vo.num = int.Parse (temp[1]);
					if (temp.Length > 2) {
						vo.level = int.Parse (temp[2]);
					}
					ItemList.Add (vo);
				}

				for (int i = 0; i < ItemList.Count; i++) {
					// The cap counts every child of the panel, including the gold, diamond and exp
					// icons, so at most 10 icons show in all and later items are dropped.
					if (ItemListPanel.transform.childCount >= 10) {
						break;
					}
					GameObject g = CreateUi ("GUI/Dialog/GetItemIcon", ItemListPanel);
					Image image = g.transform.Find ("Image").GetComponent<Image>();
					// An icon name of '0' falls back to the icon/item_1 sprite.
					if (ItemList[i].ItemVO.icon == "0") {
						image.overrideSprite = ResourcesUtil.Load ("icon/item_1", typeof (Sprite)) as Sprite;
					} else {
						image.overrideSprite = ResourcesUtil.Load ("icon/" + ItemList[i].ItemVO.icon, typeof (Sprite)) as Sprite;
					}
					g.transform.Find ("Text").GetComponent<Text> ().text = string.Format ("X{0}", ItemList[i].num);
					
					// The frame is reset to icon/0 and any effect on the prefab is removed, so
					// qualities outside 1 to 5 keep that plain frame with no effect.
					UIUVEffectItem iUV = g.GetComponent<UIUVEffectItem> ();
					g.GetComponent<Image> ().overrideSprite = ResourcesUtil.Load ("icon/0", typeof (Sprite)) as Sprite;
					if (iUV != null) {
						iUV.DestoryEffect ();
					}
					// Quality picks the frame colour; 3, 4 and 5 also configure the UV effect,
					// each with its own texture, and 5 with a larger scale.
					switch (ItemList[i].ItemVO.quality) {
						case 1:
							g.GetComponent<Image> ().overrideSprite = ResourcesUtil.Load ("icon/Green", typeof (Sprite)) as Sprite;
							break;
						case 2:
							g.GetComponent<Image> ().overrideSprite = ResourcesUtil.Load ("icon/Blue", typeof (Sprite)) as Sprite;
							break;
						case 3:
							g.GetComponent<Image> ().overrideSprite = ResourcesUtil.Load ("icon/Purple", typeof (Sprite)) as Sprite;
							if (iUV != null)
								iUV.SetConfig (	Resources.Load<Texture2D> ("VFX/Textures/zsfix"),
									4, 4, new Vector3 (0.77f, 0.77f, 0.77f),
									16, 14,
									true, false);
							break;
						case 4:
							g.GetComponent<Image> ().overrideSprite = ResourcesUtil.Load ("icon/Yellow", typeof (Sprite)) as Sprite;
							if (iUV != null)
								iUV.SetConfig (	Resources.Load<Texture2D> ("VFX/Textures/csfix"),
									4, 4, new Vector3 (0.77f, 0.77f, 0.77f),
									16, 14,
									true, false);
							break;
						case 5:
							g.GetComponent<Image> ().overrideSprite = ResourcesUtil.Load ("icon/Red", typeof (Sprite)) as Sprite;
							if (iUV != null)
								iUV.SetConfig (	Resources.Load<Texture2D> ("VFX/Textures/hsfix"),
									4, 4, new Vector3 (1.28f, 1.28f, 1.28f),
									16, 14,
									true, false);
							break;
					}
				}
			}
		}
		/// <summary>
		/// The callback runs before the dialog closes.
		/// </summary>
		private void CloseView () {
			if (CallBack!=null)
			{
				CallBack();
			}
			this.close ();
		}
		/// <summary>
		/// SetParent keeps world position by default, so local scale, position and rotation are
		/// reset afterwards. A zero sizeDelta leaves the size wholly to the RectTransform anchors,
		/// and the prefab must carry a RectTransform.
		/// </summary>
		public GameObject CreateUi (string prefabPath, GameObject parent) {
			UnityEngine.Object objSource = ResourcesUtil.Load (prefabPath);
			GameObject objInstance = UnityEngine.Object.Instantiate (objSource) as GameObject;
			if (parent != null) {
				objInstance.transform.SetParent (parent.transform);
			}
			objInstance.transform.localScale = Vector3.one;
			objInstance.transform.localPosition = Vector3.zero;
			objInstance.transform.localEulerAngles = Vector3.zero;
			objInstance.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;
			return objInstance;
		}
		/// <summary>
		/// Destroy only takes effect at frame end, so each child is detached first; otherwise
		/// childCount would never drop and the loop would not end.
		/// </summary>
		public void RemoveAllChild (GameObject parentGameObject) {
			while (parentGameObject.transform.childCount > 0) {
				Transform child = parentGameObject.transform.GetChild (0);
				child.SetParent (null);
				UnityEngine.Object.Destroy (child.gameObject);
			}
		}
		/// <summary>
		/// The static captions are found by paths that must match the prefab hierarchy.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			CachedTransform.Find("ItemTips/TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog", "loginAddTitle");
			CachedTransform.Find("ItemTips/backGround/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog", "loginAddTips");
			CachedTransform.Find("ItemTips/BattlePrice/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("dialog", "loginAddTips2");
			CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-queren-red");
			CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-guanbi-blue");
		}
	}
}
