/*
 * Shows the reward summary for leaving a god head room: the plain reward on one side and the
 * doubled reward on the other. SetData rebuilds both texts from the room controller's currency
 * list and item dictionary, stores the button callbacks, and picks which buttons show from
 * UserModel.RoomDouble. While enabled it listens for user info updates and redraws through
 * SetData(null, null), which keeps the stored callbacks. The buy button runs the buy callback; the
 * get and double-get buttons both run the get callback.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using System.Collections.Generic;
using Galletor.Hunter.Util;

[RequirePrefab("GUI/GodHeadRoom/GodHeadRoomAwardDialog")]
public class GodHeadRoomAwardDialog : DialogBase
{
    public Text Title;
    public Text OldGetTitle;
    public Text OldGetAward;
    public Text Tips;
    public Text NewGetTitle;
    public Text NewAward;
    public Text DoubleTips;
    public Image DoubleTipsImage;
    public Button BtnBuyAward;
    public Text BtnBuyAwardTxt;
    public Button BtnGetAward;
    public Text BtnGetAwardTxt;
    public Button DoubleGetAward;

    private Action OnBuyAwardClickEvent;
    private Action OnBtnGetAwardClickEvent;
    
    private const string ItemPrefabPath = "GUI/GodHeadRoom/GodHeadRoomAwardDialog";


    private void Awake()
    {
        BtnBuyAward.onClick.AddListener(OnBuyAwardClick);
        BtnGetAward.onClick.AddListener(OnGetAwardClick);
        // The double-get button shares the normal get handler, so both run the same get callback.
        DoubleGetAward.onClick.AddListener(OnGetAwardClick);
    }

    /// <summary>
    /// Registering on enable and removing on disable means only a visible dialog redraws when user
    /// info changes.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.RegisterEvent(EventKey.OnUserInfoUpdateEvent, OnUserInfoUpdate);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.RemoveListening(EventKey.OnUserInfoUpdateEvent, OnUserInfoUpdate);
    }

    void OnBuyAwardClick()
    {
        if(OnBuyAwardClickEvent != null)
        {
            OnBuyAwardClickEvent.Invoke();
        }
    }

    void OnGetAwardClick()
    {
        if (OnBtnGetAwardClickEvent != null)
        {
            OnBtnGetAwardClickEvent.Invoke();
        }
    }

    void OnUserInfoUpdate(object[] mess)
    {
        // Passing nulls redraws the texts and buttons while keeping the callbacks stored earlier,
        // because SetData only replaces non-null ones.
        SetData(null, null);
    }
    
    public void SetData(Action buyCallBack,Action getCallBack)
    {
        // Both texts are reset because the code below appends to them with +=.
        OldGetAward.text = string.Empty;
        NewAward.text = string.Empty;
        //结算奖励
        List<long> tList = GodHeadRoomController.Instance.Model.GetSimpleList();
        // Exp room rewards are labelled 经验 and other rooms 金币.
        string tAwardTxt = GodHeadRoomController.Instance.mCurrentRoomID == GodHeadRoomController.RoomID.Exp ? "经验" : "金币";
        // Currency amounts [100, 250] sum to 350, giving "x350" on the plain side and "x700" on
        // the doubled side; a sum of 0 or less adds no currency line.
        long tSum = tList.Sum();
        if (tSum > 0)
        {
            OldGetAward.text = tAwardTxt + "x" + tSum + "\n";
            NewAward.text = tAwardTxt + "x" + tSum * 2 + "\n";
        }
        //物品
        Dictionary<int, long> tDict = GodHeadRoomController.Instance.Model.GetItemDict();
        // Each item is listed with its count and with twice its count, for example 3 and 6; every
        // key must resolve in StaticHttpData, or reading name throws.
        foreach (KeyValuePair<int, long> kvp in tDict)
        {
            ItemVO tVO = StaticHttpData.Instance.GetItem(kvp.Key);
            OldGetAward.text += tVO.name + "x" + kvp.Value + "\n";
            NewAward.text += tVO.name + "x" + kvp.Value * 2 + "\n";
        }

        if(buyCallBack != null)
        {
            OnBuyAwardClickEvent = buyCallBack;
        }

        if(getCallBack != null)
        {
            OnBtnGetAwardClickEvent = getCallBack;
        }

        //如果已经领过2倍奖励了则禁用按钮显示已领取2倍材料
        if(UserModel.Instance.RoomDouble)
        {
            // When RoomDouble is set, only the double-get button is shown and the double-tips
            // image loses its material; otherwise the image is greyed and the buy and get buttons
            // are shown.
            DoubleGetAward.gameObject.SetActive(true);
            DoubleTipsImage.material = null;
            BtnBuyAward.gameObject.SetActive(false);
            BtnGetAward.gameObject.SetActive(false);
        }
        else
        {
            DoubleGetAward.gameObject.SetActive(false);
            DoubleTipsImage.material = Resources.Load<Material>("Materials/Grey Material");
            BtnBuyAward.gameObject.SetActive(true);
            BtnGetAward.gameObject.SetActive(true);
        }
    }
    

    protected override void OnStart()
    {
        base.OnStart();
    }
    
    public static GodHeadRoomAwardDialog Create()
    {
        var createRequest = MonoView.Create<GodHeadRoomAwardDialog>();
        return createRequest.View;
    }
}
