/*
 * Dialog for buying an item with diamonds at its auto-buy shop price, plus shortcuts to other
 * places that supply it. Init loads the item definition and its shop entry from StaticHttpData,
 * fills the labels, wires the buttons and sets the starting quantity. The quantity lives in
 * _buyNum and is kept in sync with the input field through RefreshAllPrice, which also recomputes
 * the total cost. Buying posts Mall.directBuyItem, applies any package change, refreshes the
 * artifact screen, runs the caller's callback and closes the dialog.
 */
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Props;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AttriBuyItemView")]
  public class AttrBuyItemView:DialogBase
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

    public GameObject WayGrid;


    private ItemVO _itemInfo;
    private ShopItemVo _shopItem;
    private int _buyNum;
    private Action _callback;
    protected override void Awake()
    {
        base.Awake();
        // Lets a tap on the background mask close the dialog.
        isClickMaskClose = true;
        IFNum.text =ItemBuyPriceText.text= "0";
        //文本处理
        CachedTransform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "attri buy name");
        CachedTransform.Find("TopInfo/ItemPriceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item price");
        CachedTransform.Find("TopInfo/ItemNumText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item max num");
        CachedTransform.Find("MiddleInfo/BuyNumGO/BuyNumName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy num");
        CachedTransform.Find("MiddleInfo/PriceGo/PriceName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy price");
        CachedTransform.Find("BottomInfo/wayTopName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "other way name");
        WayGrid.transform.Find("WayDetail1/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way1");
        WayGrid.transform.Find("WayDetail2/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way2");
        WayGrid.transform.Find("WayDetail3/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way3");
        CachedTransform.Find("MiddleInfo/RechargeBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-chongzhi");
        CachedTransform.Find("MiddleInfo/BuyBtn/Image").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-goumai");
        // Labels the three "go to" buttons, WayDetail1 to WayDetail3, with the same text.
        for(int i=1;i< 4; i++)
        {
                CachedTransform.Find(string.Format("BottomInfo/WayGrid/WayDetail{0}/Button/Image",i)).GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-qianwang");
        }
    }

    //事前参数传进来 物品需要一个道具信息的json 数据
    public void Init(int ItemId,int defaultValue,Action callback)
    {
        // Order matters: both lookups must be done before SetItemInfo reads them, and the input
        // listener must be installed before the quantity text is set.
        _callback = callback;
        _itemInfo = StaticHttpData.Instance.GetItem(ItemId);
        _shopItem = StaticHttpData.Instance.GetAutoBuyItemByItemId(ItemId);
        SetItemInfo();
        SetPriceBtn();
        SetOtherWayBtn();
        // Assigned last, so a change to the text reaches RefreshAllPrice, which sets _buyNum and
        // the total price.
        IFNum.text = defaultValue.ToString();
    }

    private void SetItemInfo()
    {
        Image icon = ItemIcon.transform.Find("Image").GetComponent<Image>();
        if (_itemInfo.icon == "0")
        {
            icon.overrideSprite = ResourcesUtil.Load(string.Format("icon/item_{0}", 1), typeof(Sprite)) as Sprite;
        }
        else
        {
            icon.overrideSprite = ResourcesUtil.Load(string.Format("icon/{0}", _itemInfo.icon),
                                                       typeof(Sprite)) as Sprite;
        }
        icon.SetNativeSize();
        var vfx = ItemIcon.GetComponent<UIUVEffectItem>();
        // Resets the frame to the plain sprite and clears any earlier frame effect, so a reused
        // dialog does not keep the previous item's look.
        ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
        if (vfx != null)
        {
            vfx.DestoryEffect();
        }
        // Qualities 1 to 4 get coloured frames. Any other quality keeps the plain frame set above.
        switch (_itemInfo.quality)
	    {
		 
	        case 1:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                 // Only qualities 3 and 4 set an animated frame effect.
                 if (vfx != null)
                     vfx.SetConfig (Resources.Load<Texture2D> ("VFX/Textures/zsfix"), 4, 4, new Vector3 (1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                 if (vfx != null)
                     vfx.SetConfig (Resources.Load<Texture2D> ("VFX/Textures/csfix"), 4, 4, new Vector3 (1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;   
                default:
                    break;             
        }
        ItemNameText.text = _itemInfo.name;
        ItemPriceText.text = _shopItem.price.ToString();
        Debug.Log("请告诉我价格"+_shopItem.id+_shopItem.price);
        // max_lapnum is a string, and the quantity code parses it as an integer for the upper
        // limit.
        ItemMaxNumText.text = _itemInfo.max_lapnum;
    }

    private void SetPriceBtn()
    {
        // A new event object replaces any earlier one, so only RefreshAllPrice listens for text
        // changes.
        InputField.OnChangeEvent ev = new InputField.OnChangeEvent(); 
        ev.AddListener(RefreshAllPrice);
        IFNum.onValueChange = ev;

        ReduceBtn.onClick.RemoveAllListeners();
        ReduceBtn.onClick.AddListener(ReduceBtnClick);
        AddBtn.onClick.RemoveAllListeners();
        AddBtn.onClick.AddListener(AddBtnClick);

        BuyBtn.onClick.AddListener(BuyBtnClick);
        RechargeBtn.onClick.RemoveAllListeners();
        // Opening the recharge screen closes this dialog. The quantity is not kept.
        RechargeBtn.onClick.AddListener(delegate ()
        {
            RechargeController.Instance.Init();
            //界面关闭
            close();
        });
               
    }

    private void AddBtnClick()
    {
        // Stops at the item's maximum. Otherwise it increments, and writing the text re-runs
        // RefreshAllPrice to update the total.
        if(_buyNum>= int.Parse(_itemInfo.max_lapnum))
        {
            return;
        }
        _buyNum++;
        IFNum.text = string.Format(_buyNum.ToString());
    }

    private void ReduceBtnClick()
    {
        // The quantity never goes below zero.
        if(_buyNum <= 0)
        {
            return;
        }
        _buyNum--;
            IFNum.text = _buyNum.ToString();
        
    }

    private void RefreshAllPrice(string value)
    {
        // Input above the maximum is replaced with the maximum. For example, with a max of 99,
        // typing 150 sets the text to "99", and that change re-enters this method to price 99
        // items.
        if(!string.IsNullOrEmpty(value) && int.Parse(value) > int.Parse(_itemInfo.max_lapnum))
        {
            IFNum.text = _itemInfo.max_lapnum;
            this._buyNum = int.Parse(_itemInfo.max_lapnum);
            return;
        }
        // Empty input, for example while the player clears the field, counts as zero.
        if(string.IsNullOrEmpty(value))
        {
            _buyNum = 0;
        }
        else { _buyNum = int.Parse(value); }
        
        // Total in diamonds, for example 3 items at 20 each gives 60.
        int allPrice = _buyNum * _shopItem.price;
        ItemBuyPriceText.text = allPrice.ToString();
    }

    //其他前往方式按钮
    private void SetOtherWayBtn()
    {
        //熔炼界面按钮
        WayGrid.transform.Find("WayDetail1/Button").GetComponent<Button>().onClick.AddListener(
                        delegate ()
                        {
                            SmeltController.Instance.Show();
                            this.close();
                        });
        //世界boss
        WayGrid.transform.Find("WayDetail2/Button").GetComponent<Button>().onClick.AddListener(
                        delegate ()
                        {
                            var systemData = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                            // If the player is below the world boss unlock level, a locked-system
                            // notice with the system name and required level appears and the
                            // dialog closes without navigating.
                            if (Singleton<UserModel>.Instance.Level < systemData.unlock_lv)
                            {
                                //且弹框提示
                                DialogSystem.Instance.ShowConfirmDialog(
                                    LanguageSystem.Instance.getReplaceTxt("common", "lock system tips", systemData.system,systemData.unlock_lv));
                                this.close();
                                return;
                            }
                            AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                            this.close();
                        });
        //集市商店界面
        WayGrid.transform.Find("WayDetail3/Button").GetComponent<Button>().onClick.AddListener(
                    delegate ()
                    {
                        BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.AllGodTreasure);
                        this.close();
                    });
        
    }

    private void BuyBtnClick()
    {
        // A zero quantity does nothing, so an empty order never reaches the server.
        if(_buyNum == 0)
        {
            return;
        }
        int allPrice = _buyNum * _shopItem.price;
        //判断余额
        if(allPrice > Singleton<UserModel>.Instance.Diamond)
        {
            DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common","no diamond"));
            return;
        }
        Debug.Log("请告诉我物品表里面的shopID"+_shopItem.id+"ccccc"+_shopItem.item_id);
        WWWForm wf = new WWWForm();
        // The server is sent the shop entry id, not the item id, together with the quantity.
        wf.AddField("goodsId", _shopItem.id);
        wf.AddField("num", (this._buyNum));
        HTTP.JsonAct("?act=Mall.directBuyItem", wf, (GameResponse ret) =>
        {
            // Only a response carrying packageChange updates the inventory, refreshes the artifact
            // screen through UpdateArtifact(false) and invokes the callback.
            if (ret.data["packageChange"] != null)
            {
                var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                //刷新界面
                Galletor.Hunter.Controller.Attribute.ArtifactController.Instance.View.UpdateArtifact(false);
                if (_callback != null)
                {
                    _callback();
                }
            }
            Debug.Log("huilailema");
            // Closes the dialog after every response, whether or not a package change came back.
            close();
        }, true, false);
    }          
  }
}
