/*
 * Shows a purchase dialog for one shop item, with an icon, quality frame and effect, unit price,
 * stack limit, description, and a quantity field whose total price updates as it changes. Init
 * opens it from an item id, and InitExc opens it from an exchange shop entry with a custom price
 * icon. Both load the item and shop data, bind the controls, then set the starting quantity. The
 * quantity is capped either by the item's max_lapnum or by the remaining purchase count. Buying
 * posts the shop id and quantity, applies the returned package change, lowers the remaining count
 * for limited entries, runs the registered callbacks and closes.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Recharge;
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Controller.Shop;

namespace Galletor.Hunter.View.Shop
{
	[RequirePrefab("GUI/Shop/ShopBuyItemView")]
	public class ShopBuyItemDlg : DialogBase
	{
	    public GameObject ItemIcon;
		public Text ItemNameText;
		public Text ItemPriceText;
		public Text ItemMaxNumText;
		public InputField IFNum;
		public Button ReduceBtn;
		public Button AddBtn;
		public Text ItemBuyPriceText;
		public Button RechargeBtn;  

		public Button BuyBtn;
		public Text detailtext;
		public Image PriceImage;
		public Image AllPriceImage;

		public Text mOwnText;

		private ItemVO _itemInfo;
        private ExcShopVO _shopItem;
		private int _buyNum;
        private int _remain;
		private string _icon;
		private Action _callback;

        /// <summary>
        /// Maps chip price icons to the item ids whose owned count InitExc shows. Icons not listed
        /// here hide the count.
        /// </summary>
        private Dictionary<string, int> mDictConfig = new Dictionary<string, int>()
        {
            {"icon/chip_1",39005},
            {"icon/chip_2",39006},
            {"icon/chip_3",39007},
            {"icon/chip_4",39008},
            {"icon/chip_5",39009}
        };


		private Action<int> _exccallback;
        private Action<ExcShopVO, ShopController.ShopType, int> _callback2;
		public void Init(int ItemId, int defaultValue, Action callback, Action<ExcShopVO, ShopController.ShopType, int> callback2, int remain)
		{
			_callback = callback;
		    _callback2 = callback2;
		    _remain = remain;
			_itemInfo = StaticHttpData.Instance.GetItem(ItemId);
            // _shopItem supplies the price, discount, chip flag, limit and shop id used by the
            // pricing, capping and buying methods.
            _shopItem = StaticHttpData.Instance.GetExcShopType1ByItem(ItemId);

			SetItemInfo();
			SetPriceBtn();
			SetPriceImage();

			// This is set after SetPriceBtn has attached RefreshAllPrice, so the starting quantity
			// passes through the same capping and price calculation as typed input.
			IFNum.text = defaultValue.ToString();
            mOwnText.gameObject.SetActive(false);
		}
		public void InitExc(ExcShopVO Item, int defaultValue, string icon, Action callback, Action<int> callback1, int remain)
		{
			_icon = icon;
			_callback = callback;
			_exccallback = callback1;
            _remain = remain;
			_itemInfo = StaticHttpData.Instance.GetItem((int)Item.item_id);
            _shopItem = StaticHttpData.Instance.GetExcShopBySid(Item.id);

			SetItemInfo();
			SetPriceBtn();
			SetPriceImage();

			IFNum.text = defaultValue.ToString();
            // The owned count appears only for chip entries whose price icon has an item id in
            // mDictConfig; that id is looked up in the package.
            if (Item.is_chip == 1 && mDictConfig.ContainsKey(_icon))
            {
                mOwnText.gameObject.SetActive(true);
                mOwnText.text = "剩余:" + PackageModel.Instance.GetItemNumById(mDictConfig[_icon], true);
            }
            else
            {
                mOwnText.gameObject.SetActive(false);
            }
		}

		/// <summary>
		/// _icon is set only by InitExc. When it is empty, both price images fall back to the
		/// diamond sprite.
		/// </summary>
		private void SetPriceImage()
		{
			if (!string.IsNullOrEmpty(_icon))
			{
				PriceImage.GetComponent<Image>().overrideSprite = ResourcesUtil.Load(_icon, typeof(Sprite)) as Sprite;
				AllPriceImage.GetComponent<Image>().overrideSprite = ResourcesUtil.Load(_icon, typeof(Sprite)) as Sprite;
			}
			else
			{
				PriceImage.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
				AllPriceImage.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
			}
		}

		private void SetItemInfo()
		{
			Image icon = ItemIcon.transform.Find("Image").GetComponent<Image>();
			if (_itemInfo.icon == "0")
			{
				icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
			}
			else
			{
				icon.overrideSprite = ResourcesUtil.Load("icon/" + _itemInfo.icon, typeof(Sprite)) as Sprite;
			}
			icon.SetNativeSize();

            // The frame is reset to the icon/0 sprite and any existing effect is removed before
            // the quality switch. As a result, a quality outside the five cases keeps a plain
            // frame, and no effect carries over from a previous item.
            UIUVEffectItem uv = ItemIcon.GetComponent<UIUVEffectItem>();
		    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
			if (uv != null)
			{
                uv.DestoryEffect();
			}
			switch (_itemInfo.quality)
			{
				case (int)EquipQualityType.Normal:
					ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
					break;
				case (int)EquipQualityType.Uncommon:
				    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
					break;
				case (int)EquipQualityType.Rare:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Rare, Epic and Legendary apply the effect only when the icon has uv.
                    if (uv != null)
                        uv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
					break;
				case (int)EquipQualityType.Epic:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (uv != null)
                        uv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
					break;
				case (int)EquipQualityType.Legendary:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    if (uv != null)
                        uv.SetConfig(Resources.Load<Texture2D>("VFX/Textures/hsfix"), 4, 4, new Vector3(2, 2, 2), 16, 14, true);
					break;
			}

			ItemNameText.text = _itemInfo.name;
            ItemPriceText.text = _shopItem.price.ToString();
			ItemMaxNumText.text = _itemInfo.max_lapnum;
			detailtext.text = _itemInfo.desc;
		}

		private void SetPriceBtn()
		{
			var ie = new InputField.OnChangeEvent();
			ie.AddListener(RefreshAllPrice);
			// Assigning a new event object instead of adding a listener drops any handler from an
			// earlier Init, so each value change calls RefreshAllPrice once.
			IFNum.onValueChange = ie;

			ReduceBtn.onClick.RemoveAllListeners();
			ReduceBtn.onClick.AddListener(ReduceBtnClick);
			AddBtn.onClick.RemoveAllListeners();
			AddBtn.onClick.AddListener(AddBtnClick);
			// As with the other buttons, earlier listeners are removed so only one BuyBtnClick
			// stays registered.
			BuyBtn.onClick.RemoveAllListeners();
			BuyBtn.onClick.AddListener(BuyBtnClick);
			RechargeBtn.onClick.RemoveAllListeners();
			RechargeBtn.onClick.AddListener(() =>
			{
                RechargeController.Instance.Init();
                close();
            });
		}

		private void AddBtnClick()
		{
            // Entries that are not chips and have a negative limit_num are capped by the stack
            // limit max_lapnum. All others are capped by _remain.
            if (_shopItem.is_chip != 1 && _shopItem.limit_num < 0)
            {
                if (_buyNum >= int.Parse(_itemInfo.max_lapnum))
                {
                    return;
                }
            }
            else
            {
                if( _buyNum >= _remain)
                {
                    return;
                }
            }
		    
			_buyNum++;
			// Writing the field fires the value-change listener, so RefreshAllPrice recomputes the
			// total.
			IFNum.text = _buyNum.ToString();
		}

		private void ReduceBtnClick()
		{
			// The quantity never goes below 0, and at 0 BuyBtnClick does nothing.
			if (_buyNum <= 0)
			{
				return;
			}
			_buyNum--;
			IFNum.text = _buyNum.ToString();
		}

		private void RefreshAllPrice(string value)
		{
            // This uses the same cap rule as AddBtnClick. Typed input above the cap is overwritten
            // with the cap, which re-enters this method with the capped value. That nested call
            // sets _buyNum and the total; for example, with _remain 5, typing 9 shows 5 and prices
            // 5 units.
            if (_shopItem.is_chip != 1 && _shopItem.limit_num < 0)
            {
                if (!string.IsNullOrEmpty(value) && int.Parse(value) > (int.Parse(_itemInfo.max_lapnum)))
                {
                    IFNum.text = _itemInfo.max_lapnum;
                    _buyNum = int.Parse(_itemInfo.max_lapnum);
                    return;
                }
            }
            else
            {
                if( !string.IsNullOrEmpty(value) && int.Parse(value) > _remain)
                {
                    IFNum.text = _remain.ToString();
                    _buyNum = _remain;
                    return;
                } 
            }

            // An empty field counts as 0, so clearing the input does not reach int.Parse.
            if (string.IsNullOrEmpty(value))
			{
				_buyNum = 0;
			}
			else
			{
				_buyNum = int.Parse(value);
			}
            // The discount is applied in tenths: price 100, discount 8 and quantity 3 give 3 * 100
            // * 8 * 0.1 = 240.
            double res = _buyNum * _shopItem.price * _shopItem.discount * 0.1;
		    ItemBuyPriceText.text = res.ToString();
		}

		private void BuyBtnClick()
		{
			if (_buyNum == 0)
			{
				return;
			}

            WWWForm wf = new WWWForm();
            // The server receives the shop entry id, not the item id.
            wf.AddField("id", _shopItem.id);
            wf.AddField("num", _buyNum);
            HTTP.JsonAct("?act=ExcShop.buy", wf, delegate(GameResponse ret)
			{
                // State changes and callbacks run only when the response carries packageChange;
                // the dialog closes either way.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packagechange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packagechange);
                    ArtifactController.Instance.View.UpdateArtifact();

				    // Only entries with a positive limit_num track a remaining count, and it is
				    // floored at 0; for example, _remain 3 after buying 5 becomes 0.
				    if(_shopItem.limit_num > 0)
                    {
                        if(_remain - _buyNum > 0)
                        {
                            _remain = _remain - _buyNum;
                        }
                        else
                        {
                            _remain = 0;
                        }
                    }

                    // _callback2 is set only by Init and _exccallback only by InitExc, and each
                    // receives the updated remaining count.
                    if (_callback != null)
                    {
                        _callback();
                    }

                    if (_exccallback != null)
                    {
                        _exccallback(_remain);
                    }

                    if (_callback2 != null)
                    {
                        _callback2(_shopItem, ShopController.ShopType.Shop, _remain);
                    }
                }
				close();
			}, true);
		}

		protected override void Awake()
		{
			base.Awake();
			isClickMaskClose = true;

            // The quantity field and the total both start at "0" before any Init sets the real
            // values.
            IFNum.text = ItemBuyPriceText.text = "0";

			// Static labels are filled from the language tables once, when the dialog object
			// wakes.
			CachedTransform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "attri buy name");
			CachedTransform.Find("TopInfo/ItemPriceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item price");
			CachedTransform.Find("TopInfo/ItemNumText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item max num");
			CachedTransform.Find("MiddleInfo/BuyNumGO/BuyNumName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy num");
			CachedTransform.Find("MiddleInfo/PriceGo/PriceName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy price");
			CachedTransform.Find("MiddleInfo/RechargeBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "zi-chongzhi");
			CachedTransform.Find("MiddleInfo/BuyBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "zi-goumai");

		}
	}
}
