/*
 * Drives a Unity forge panel that shows one equipment item in one of two modes: strengthening
 * (raising its +level) or advancing (turning it into the item named by its advance record). The
 * public SetStrengInfo and SetAdvanceInfo fill in the localized labels, the item icons and the
 * cost rows, and wire the action buttons. Along the way they store the material count, the gold
 * price and the advance record in fields. The click handlers read those fields to check the
 * player's gold and materials before calling ForgeController.Instance.OnBtnClick, so a setup
 * method must run before any button is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Bazaar;
using DG.Tweening;
using Galletor.Hunter.Controller.Props;


namespace Galletor.Hunter.View.Forge
{
	public class ShowEquipView : MonoBehaviour
	{
		public GameObject TopView;//item显示
		public GameObject ChangeInfo;//信息提示
		public GameObject UseInfo;//使用消耗
		public Transform Grid;//使用物品父
		public Button UseBtn;//强制进阶
        public Button StrengBtn;//强化按钮
		public Button OnButtonBth;//一键强化
		public Toggle Toggle_AutoBuy;//自动购买
        /// <summary>
        /// Item currently shown. It is set by both setup paths and read by the advance handlers and
        /// the private detail methods.
        /// </summary>
        private PackageInfoVO ChooseItem;//选择物品
        public GameObject Strone;//消耗强化石显示区
        public GameObject Max;//满级提示

        public Text Tips;
        /// <summary>
        /// Required material count for the current action. It is written by SetStrengInfo or the
        /// parameterless SetAdvanceInfo and compared with the player's owned count in the click
        /// handlers.
        /// </summary>
        int materialNum;
        /// <summary>
        /// Assigned only by the public SetAdvanceInfo, so the strengthen handlers pass on whatever
        /// callback that call last stored, or null.
        /// </summary>
        private Action<PackageInfoVO> _callback;//回调
        /// <summary>
        /// Gold cost of the current action. Handlers refuse to proceed while
        /// UserModel.Instance.Gold is below it.
        /// </summary>
        int priceNum;//金币
		/// <summary>
		/// Advance record looked up by item id in SetAdvanceInfo. The parameterless SetAdvanceInfo
		/// and ClickAdvanceBtn dereference it, so they depend on that lookup having run first.
		/// </summary>
		Galletor.Hunter.Model.VO.Common.AdvanceVO itemAd;//进阶消耗
		private void Awake()
		{
            // Each Find path must exist under this object; Transform.Find returns null for a
            // missing child, and GetComponent on it would throw.
            transform.Find("GameObject/OnBtnStength/streng").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-qianghuashici");
            transform.Find("GameObject/StrengthBtn/streng").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-qianghua-red");

            Tips.text = LanguageSystem.Instance.getText("ShowEquipView", "ShowEquipViewTips");
        }

		/// <summary>
		/// Entry point for strengthen mode. An i of 1 turns auto-buy on and any other value turns
		/// it off. nmax is the level cap forwarded to the private SetStrengInfo.
		/// </summary>
		public void SetStrengInfo(PackageInfoVO Item, StrengInfo info,int i,int nmax){
			if (i == 1){
				Toggle_AutoBuy.isOn = true;
			}else{
				Toggle_AutoBuy.isOn = false;
			}
            #region    预支语言
            // Both the before and after captions use the same "intensify" text, because the two
            // columns show the same quantity at different levels.
            ChangeInfo.transform.Find("plusNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "intensify");
			ChangeInfo.transform.Find("plusNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "intensify");
			ChangeInfo.transform.Find("BattleNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
			ChangeInfo.transform.Find("BattleNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
			UseInfo.transform.Find("probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "intensify_probability");
			UseInfo.transform.Find("material").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_material");
			UseInfo.transform.Find("price").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_coin");
			UseInfo.transform.Find("Toggle/Label").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "autobuy");
            #endregion
			TopView.transform.Find("TopItem").gameObject.SetActive (true);
			ChooseItem = Item;
			// Must follow the assignment of ChooseItem, since the icon is built from that item.
			SetIconInfo (TopView.transform.Find("TopItem").gameObject, ChooseItem);
			StrengBtn.gameObject.SetActive (true);
			OnButtonBth.gameObject.SetActive(true);
			SetStrengInfo (info,nmax);
			// onClick is assigned rather than added to, so calling this method again replaces the
			// handler instead of stacking duplicate clicks.
			EventTriggerListener.Get (StrengBtn.gameObject).onClick = ClickStrengBtn;
			EventTriggerListener.Get (OnButtonBth.gameObject).onClick = OnButtonStength;
		}

		/// <summary>
		/// 设置物品icon显示
		/// </summary>
		/// <param name="IconGO">icon所在的GameObject</param>
		/// <param name="Info">icon数据源</param>
		private void SetIconInfo(GameObject IconGO,PackageInfoVO Info){
            // Draws an item slot: the icon, the level or reincarnation text, the +level, the name
            // in its quality colour, the quality frame and, for quality 3 to 5, an animated UV
            // effect.
            var img = IconGO.transform.Find ("Image").GetComponent<Image> (); 
            // An icon id of "0" falls back to the "icon/item_1" sprite.
            if(Info.ItemVO.icon=="0"){
                img.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }else{
                img.overrideSprite = ResourcesUtil.Load("icon/"+Info.ItemVO.icon, typeof(Sprite)) as Sprite;
            }
                // SetNativeSize followed by centring both anchors keeps differently sized icons
                // centred in the slot.
                img.SetNativeSize();
                img.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                img.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            var text = IconGO.transform.Find("Level").GetComponent<Text>(); 
			// Items with reincarnation 0 show the "turntolv" format, which gets both reincarnation
			// and level. Any other value shows only the reincarnation through "turn".
			if(Info.ItemVO.reincarnation==0){
				text.text = string.Format(LanguageSystem.Instance.getText ("common", "turntolv"),Info.ItemVO.reincarnation,Info.ItemVO.level);
			}else{
				text.text = string.Format(LanguageSystem.Instance.getText ("common", "turn"),Info.ItemVO.reincarnation);
			}
            
            if(IconGO.transform.Find("Diamond")!=null){
                IconGO.transform.Find ("Diamond").gameObject.SetActive (false);
            }
            IconGO.transform.Find("Plus").gameObject.SetActive(true);
            // Integer division groups ids by their ten-thousands digit. For example, 61234 / 10000
            // = 6, so every id from 60000 to 69999 gets an empty plus text.
            if(Info.itemId / 10000 == 6)
            {
                IconGO.transform.Find ("Plus").GetComponent<Text>().text=string.Empty;
            }
            else
            {
                IconGO.transform.Find ("Plus").GetComponent<Text>().text=string.Format("+{0}",Info.level);
            }

            IconGO.transform.Find ("Name").GetComponent<Text>().text=Info.ItemVO.name;
            // QualityColor is indexed directly by quality, so the quality must be a valid index
            // into that array.
            IconGO.transform.Find ("Name").GetComponent<Text>().color = GodHeadController.QualityColor [Info.ItemVO.quality];
        

            // Items at or above the forge's maximum level hide the plus text. This runs after the
            // text was set and shown above.
            if (Info.level >= ForgeController.Instance.nMaxLev)
			{
				IconGO.transform.Find("Plus").gameObject.SetActive(false);
			}
            // An existing effect is destroyed and its component reused, so an effect left from the
            // previously shown item does not linger. A new component is added only the first time.
            var uveffect = IconGO.GetComponent<UIUVEffectItem>();
            if (uveffect != null)
            {
                uveffect.DestoryEffect();
            }
            else
            {
                uveffect = IconGO.AddComponent<UIUVEffectItem>();
            }
            // Qualities 0 to 5 pick the frame sprite on the slot's own Image. Any other value
            // leaves the previous frame in place and configures no effect.
            switch (Info.ItemVO.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Only qualities 3 and up configure the UV effect. Quality 5 uses a larger
                    // scale (2.0) than 3 and 4 (1.2).
                    uveffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    uveffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    uveffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2.0f, 2.0f, 2.0f), 16, 14);
                    break;
            }
        }

		/// <summary>
		/// Draws the cost-material slot with the same icon and frame rules as SetIconInfo, but with
		/// no effect. The level text shows the required count, for example "x5".
		/// </summary>
		private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
		{

            var img = IconGO.transform.Find ("Image").GetComponent<Image> (); 
            if (Info.icon == "0")
            {
                img.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                img.overrideSprite = ResourcesUtil.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }
                img.SetNativeSize();
                img.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                img.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            var text = IconGO.transform.Find("Level").GetComponent<Text>();
			text.text = string.Format("x{0}",num);

			switch(Info.quality)
			{
			case 0:
				IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0",typeof(Sprite)) as Sprite;
				break;
			case 1:
				IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green",typeof(Sprite)) as Sprite;
				break;
			case 2:
				IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue",typeof(Sprite)) as Sprite;
				break;
			case 3:
				IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple",typeof(Sprite)) as Sprite;
				break;
			case 4:
				IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow",typeof(Sprite)) as Sprite;
				break;
			case 5:
				IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red",typeof(Sprite)) as Sprite;
				break;
			}
			// Throwaway package entry holding only id and count, used solely as the data for the
			// tooltip dialog.
			PackageInfoVO item = new PackageInfoVO();
			item.itemId = Info.itemId;
			item.num = num;
			// Listeners are cleared first because this slot is redrawn on every setup call.
			// Without this, each click would open one tooltip per earlier call.
			IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
			IconGO.gameObject.GetComponent<Button>().onClick.AddListener(()=>{
				DialogSystem.Instance.ShowItemTipsDialog(item, null,PropsController.PropsButton.NullBtn, null,0);
			});
		}
		/// <summary>
		/// 物品强化部分信息
		/// </summary>
		/// <param name="data">数据</param>
		private void SetStrengInfo(StrengInfo data,int namx)
		{
			EquipmentVO equipment = new EquipmentVO(ChooseItem);

			ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = string.Format("+{0}",data.nLevel);
			ChangeInfo.transform.Find("plusNum/plusAfter").GetComponent<Text>().text = string.Format("+{0}",data.nLevel + 1);
			ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = data.nPower.ToString();
			ChangeInfo.transform.Find("BattleNum/battleAfter").GetComponent<Text>().text = data.nNewPower.ToString();

			int rate = data.nRate;
            
			// nRate is shown as a percentage, so 35 becomes "35%".
			UseInfo.transform.Find("probability/probabilityText").GetComponent<Text>().text = rate+"%";

			materialNum = data.nCostItemNum;

           
		ItemVO itemvoIn = StaticHttpData.Instance.GetItem (data.nCostItemId);
		
		// The second argument, true, is passed to the package lookup. The same call form is used
		// by every material check in this view.
		long BelongNum = PackageModel.Instance.GetItemNumById(data.nCostItemId,true);

			string strcolor;
			
			// Green when the owned count covers the requirement, red otherwise. For example,
			// owning 3 when 5 are needed shows a red "3/5".
			if(BelongNum>=materialNum){
				strcolor = "#57F10B";
			}else{
				strcolor = "#E41401";
			}
			
			UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\t<color={1}>{2}/{3}</color>",itemvoIn.name,strcolor,BelongNum,materialNum);

			priceNum = data.nCostMoney;

			string strcolortwo;
			
			// Orange only when gold strictly exceeds the price. Gold exactly equal to the price
			// shows red, although the click handlers still allow that case.
			if(priceNum < UserModel.Instance.Gold){
				strcolortwo = "#FF7800";
			}else{
				strcolortwo = "#E41401";
			}

			UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>",strcolortwo,priceNum);

            SetStroneInfo(Strone, StaticHttpData.Instance.GetItem(data.nCostItemId),data.nCostItemNum);
         
			// At or past the cap, the cost rows, both buttons and the "after" column are hidden.
			// The else branch restores all of them, because the same view is reused for items that
			// are not capped.
			if(data.nLevel >= namx){
				Max.SetActive(true);
				UseInfo.gameObject.SetActive(false);
				StrengBtn.gameObject.SetActive(false);
				OnButtonBth.gameObject.SetActive(false);
				ChangeInfo.transform.Find("plusNum/plusAfter").gameObject.SetActive(false);
				ChangeInfo.transform.Find("BattleNum/battleAfter").gameObject.SetActive(false);
				ChangeInfo.transform.Find("plusNum/TextAfter").gameObject.SetActive(false);
				ChangeInfo.transform.Find("BattleNum/TextAfter").gameObject.SetActive(false);
			}else{
				Max.SetActive(false);
				UseInfo.gameObject.SetActive(true);
				StrengBtn.gameObject.SetActive(true);
				OnButtonBth.gameObject.SetActive(true);
				ChangeInfo.transform.Find("plusNum/plusAfter").gameObject.SetActive(true);
				ChangeInfo.transform.Find("BattleNum/battleAfter").gameObject.SetActive(true);
				ChangeInfo.transform.Find("plusNum/TextAfter").gameObject.SetActive(true);
				ChangeInfo.transform.Find("BattleNum/TextAfter").gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Single strengthen. A click is ignored while the forge effect is playing. Without enough
		/// gold, it plays the error sound and offers to open the gold shop.
		/// </summary>
		private void ClickStrengBtn(GameObject o){
			if(ForgeController.Instance.isShowEffect)
				return;

			if(Galletor.Hunter.Model.User.UserModel.Instance.Gold < priceNum)
			{
				AudioManager.Instance.PlayError();
				DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("ShowEquipView","dscj"),LanguageSystem.Instance.getText("ShowEquipView","jbbz"),()=>{
					BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
				});
				return;
			}
			int flag = Toggle_AutoBuy.isOn ? 1 : 0;
			// With auto-buy off, the check uses the fixed ItemIdEnum.StrengGem count rather than
			// the cost item id from the strengthen data. With auto-buy on, the material check is
			// skipped entirely.
			if(flag==0 && PackageModel.Instance.GetItemNumById(ItemIdEnum.StrengGem,true) < materialNum)
			{
			AudioManager.Instance.PlayError();
			DialogSystem.Instance.ShowConfirmDialog("主宰，强化宝石不够啊！", null, null);
				return;
			}

			// The third argument, false, marks the single-strengthen request. OnButtonStength
			// sends true instead.
			ForgeController.Instance.OnBtnClick(flag, _callback,false);
		}

		/// <summary>
		/// Runs the same gold and gem checks as ClickStrengBtn and differs only in passing true as
		/// the final OnBtnClick argument.
		/// </summary>
		public void OnButtonStength(GameObject o)
		{
			if(ForgeController.Instance.isShowEffect)
				return;

			if(Galletor.Hunter.Model.User.UserModel.Instance.Gold < priceNum)
			{
				AudioManager.Instance.PlayError();
				DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("ShowEquipView","dscj"),LanguageSystem.Instance.getText("ShowEquipView","jbbz"),()=>{
				BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
				});
				return;
			}
			int flag = Toggle_AutoBuy.isOn ? 1 : 0;
			if(flag==0 && PackageModel.Instance.GetItemNumById(ItemIdEnum.StrengGem,true) < materialNum)
			{
			AudioManager.Instance.PlayError();
			DialogSystem.Instance.ShowConfirmDialog("主宰，强化宝石不够啊！", null, null);
				return;
			}
			
			ForgeController.Instance.OnBtnClick(flag, _callback,true);
			
		}
		/// <summary>
		/// 设置物品进阶信息
		/// </summary>
		/// <param name="Item">需要进阶的物品</param>
		public void SetAdvanceInfo(PackageInfoVO Item, Action<PackageInfoVO> callback,int i){
			_callback = callback;
			if (i == 1){
				Toggle_AutoBuy.isOn = true;
			}else{
				Toggle_AutoBuy.isOn = false;
			}
			ChooseItem = Item;
            #region    预支语言
            // Assigns itemAd, which must happen before the parameterless SetAdvanceInfo call below
            // reads it.
            itemAd = StaticHttpData.Instance.GetAdvance(ChooseItem.itemId);
			PackageInfoVO packageInfoVO = new PackageInfoVO ();
			packageInfoVO.itemId = itemAd.next_id;
			packageInfoVO.level = ChooseItem.level;

			ChangeInfo.transform.Find("plusNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "level");
			ChangeInfo.transform.Find("plusNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "level");
			ChangeInfo.transform.Find("BattleNum/TextBefore").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
			ChangeInfo.transform.Find("BattleNum/TextAfter").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "fighting");
			UseInfo.transform.Find("probability").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "advanced_probability");
			UseInfo.transform.Find("material").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_material");
			UseInfo.transform.Find("price").GetComponent<Text>().text = LanguageSystem.Instance.getText("ShowEquipView", "consumable_coin");
            #endregion
			TopView.transform.Find("AdvanceItem").gameObject.SetActive (true);
			SetIconInfo (TopView.transform.Find("AdvanceItem/TopItemBefore").gameObject, ChooseItem);
			SetIconInfo (TopView.transform.Find("AdvanceItem/TopItemAfter").gameObject, packageInfoVO);

			// Advance mode hides both strengthen buttons and uses UseBtn instead.
			StrengBtn.gameObject.SetActive (false);
			OnButtonBth.gameObject.SetActive(false);
			UseBtn.gameObject.SetActive (true);
			UseBtn.transform.Find ("advance").gameObject.SetActive (true);
			SetAdvanceInfo ();
			// Replaces any earlier UseBtn handler, as in SetStrengInfo.
			EventTriggerListener.Get (UseBtn.gameObject).onClick = ClickAdvanceBtn;
		}

		/// <summary>
		/// Records the position and id on ForgeController for the later request, then opens advance
		/// mode with no callback and auto-buy off.
		/// </summary>
		public void SetAdvanceInfo(string sPos, int ini_id,PackageInfoVO Item){
			ForgeController.Instance.sPos = sPos;
			ForgeController.Instance.ini_id = ini_id;
			SetAdvanceInfo (Item, null, 0);
		}

		/// <summary>
		/// 物品进阶部分信息
		/// </summary>
		private void SetAdvanceInfo(){
			PackageInfoVO packageInfoVO = new PackageInfoVO ();
			packageInfoVO.itemId = itemAd.next_id;
			packageInfoVO.level = ChooseItem.level;

			EquipmentVO equipment = new EquipmentVO(ChooseItem);
			EquipmentVO newEquipment = new EquipmentVO (packageInfoVO);

            ChangeInfo.transform.Find("plusNum/plusBefore").GetComponent<Text>().text = string.Format("{0}级",ChooseItem.ItemVO.level);
            ChangeInfo.transform.Find("plusNum/plusAfter").GetComponent<Text>().text = string.Format("{0}级",packageInfoVO.ItemVO.level);
			ChangeInfo.transform.Find("BattleNum/battleBefore").GetComponent<Text>().text = equipment.Power.ToString();
			ChangeInfo.transform.Find("BattleNum/battleAfter").GetComponent<Text>().text = newEquipment.Power.ToString();
			// The chance is shown as a percentage in the same way as the strengthen rate.
			int rate = itemAd.chance;
			UseInfo.transform.Find ("probability/probabilityText").GetComponent<Text> ().text = rate + "%";

			materialNum = itemAd.item_num;
				SetStroneInfo (Strone, StaticHttpData.Instance.GetItem(itemAd.item_id),itemAd.item_num);

			ItemVO itemvoIn = StaticHttpData.Instance.GetItem (itemAd.item_id);
			//step1 当前拥有的num:
			long BelongNum = PackageModel.Instance.GetItemNumById(itemAd.item_id,true);
			//step2 创建一个颜色字符串，做判断用：
			string strcolor;
			//step3 进行判断：当前拥有的num>=需要消耗的num时候，进行赋值绿色“#57F10B”
			//否则赋值红色“#E41401”
			if(BelongNum>=materialNum){
				strcolor = "#57F10B";
				}else{
				strcolor = "#E41401";
				}
			//step4 修改ui显示：

			UseInfo.transform.Find ("material/materialText").GetComponent<Text> ().text = string.Format("{0}\t<color={1}>{2}/{3}</color>",itemvoIn.name,strcolor,BelongNum,materialNum);

			// Gold colouring follows the same strict-greater rule as the strengthen path.
			priceNum = itemAd.cop_num;
			//判断当前消耗型进阶 拥有的金币是否大于需要金币：
			string strcolortwo;
			
			if(priceNum < UserModel.Instance.Gold){
				strcolortwo = "#FF7800";
				}else{
				strcolortwo = "#E41401";
				}
			//step5 修改ui显示：
			UseInfo.transform.Find ("price/priceText").GetComponent<Text> ().text = string.Format("<color={0}>{1}</color>",strcolortwo, priceNum);

		}

        /// <summary>
        /// Advance variant that checks only the effect flag and gold. It always sends flag 0 with
        /// no callback, so it neither auto-buys nor checks materials.
        /// </summary>
        private void GodHeadClickAdvanceBtn(GameObject o)
        {
            if (ForgeController.Instance.isShowEffect)
            {
                Debug.Log("特效:" + ForgeController.Instance.isShowEffect);
                return;
            }

            if (UserModel.Instance.Gold < priceNum)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("ShowEquipView", "dscj"), LanguageSystem.Instance.getText("ShowEquipView", "jbbz"), () =>
                {
                    BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
                });
                return;
            }

            ForgeController.Instance.OnBtnClick(0, null, false);
        }

		/// <summary>
		/// Advance click. Checks run in order: effect playing, player level, gold, then materials
		/// when auto-buy is off.
		/// </summary>
		private void ClickAdvanceBtn(GameObject o){
			if(ForgeController.Instance.isShowEffect)
			{
				Debug.Log("特效:" + ForgeController.Instance.isShowEffect);
				return;
			}

		// The player's level must be at least the item's level plus 10. For example, an item at
		// level 40 needs player level 50, and the message joins the "qhmz" text, 50 and the "qhsx"
		// text.
		if(UserModel.Instance.Level < ChooseItem.ItemVO.level+10)
			{
			AudioManager.Instance.PlayError();
			DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShowEquipView","qhmz")+(ChooseItem.ItemVO.level+10)+LanguageSystem.Instance.getText("ShowEquipView","qhsx"), null, null);
                return;
			}
			if(Galletor.Hunter.Model.User.UserModel.Instance.Gold < priceNum)
			{
			AudioManager.Instance.PlayError();
			DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("ShowEquipView","dscj"),LanguageSystem.Instance.getText("ShowEquipView","jbbz"),()=>{
				BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
				});
				return;
			}

			int flag = Toggle_AutoBuy.isOn ? 1 : 0;

			if(flag==0){
				// Unlike the strengthen handlers, this checks the actual material id from the
				// advance record.
				long BelongNum = PackageModel.Instance.GetItemNumById (itemAd.item_id,true);
				if(BelongNum < materialNum){
					AudioManager.Instance.PlayError();
					DialogSystem.Instance.ShowConfirmDialog("主宰，进阶宝石不够啊！", null, null);
					return;
				}
			}
			// Passes the stored callback, so SetAdvanceInfo's caller is notified through
			// ForgeController.
			ForgeController.Instance.OnBtnClick (flag,_callback, false);
		}

		/// <summary>
		/// 判断是否是进阶中的物品
		/// </summary>
		/// <returns>The advance marterial.</returns>
		/// <param name="info">Info.</param>
		private bool isAdvanceMarterial(PackageInfoVO info){
			// True only for the material id of the current advance record. Requires itemAd to be
			// set.
			if (info.itemId == itemAd.item_id) {
				return true;
			}
			return false;
		}
	}
}
