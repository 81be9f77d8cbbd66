/*
 * One god head row in the room dialog. Init caches the god head, its config and its current room,
 * then UpdateView draws icon, level and star, name, power and room, and shows either the select or
 * the remove button. Button clicks send add or remove requests; success calls UpdateGodHeadUnit
 * and failure shows the server message. The row redraws when a change event arrives carrying its
 * ini_id.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Util;

public class GodHeadRoomDialogItem : MonoBehaviour
{
    public Image Img_Equipment;
    public Text Txt_Level;
    public Text Txt_Name;
    public Text Txt_Power;
    public ItemQualityFrame IQF_Frame;
    public Button Btn_Select;
    public Button Btn_Remove;
    public Text Txt_Room;

    public GodHeadVO mData;
    public GodHeadConfVO mConfigData;
    /// <summary>
    /// Null means the god head is in no room, which shows the select button; a value shows the room
    /// name and the remove button.
    /// </summary>
    public GodHeadRoomController.RoomID? mRoomID;

    private void Awake()
    {
        Btn_Select.onClick.AddListener(OnBtn_SelectClick);
        Btn_Remove.onClick.AddListener(OnBtn_RemoveClick);
    }

    void OnEnable()
    {
        EventManager.Instance.RegisterEvent(EventKey.OnGodHeadRoomGodHeadChangeEvent, OnGodHeadRoomGodHeadChange);
    }

    void OnDisable()
    {
        EventManager.Instance.RemoveListening(EventKey.OnGodHeadRoomGodHeadChangeEvent, OnGodHeadRoomGodHeadChange);
    }

    public void Init(GodHeadVO data)
    {
        mData = data;
        mConfigData = StaticHttpData.Instance.GetGodHeadByIniId(data.godHood.ini_id);
        mRoomID = GodHeadRoomController.Instance.GetGodHeadState(data.godHood.ini_id);

        UpdateView();
    }

    public void UpdateView()
    {
        // The room is re-read on every redraw because adding or removing changes it after Init.
        mRoomID = GodHeadRoomController.Instance.GetGodHeadState(mData.godHood.ini_id);

        Img_Equipment.overrideSprite = ResourcesUtil.Load("icon/head/74X74/" + mConfigData.icon, typeof(Sprite)) as Sprite;
        Txt_Level.text = string.Format("{0}阶{1}星", mData.godHood.lv, mData.godHood.star);
        Txt_Name.text = GodHeadController.Instance.GetGodHeadTopName(mData.godHood.ini_id);

        Txt_Power.text = mData.Power.ToString();
        
        if (!mRoomID.HasValue)
        {
            Txt_Room.text = "无";
            Btn_Select.gameObject.SetActive(true);
            Btn_Remove.gameObject.SetActive(false);
        }
        else
        {
            // The room's enum value picks the language key, so room value 2 reads "roomName2".
            Txt_Room.text = LanguageSystem.Instance.getText("GodHeadRoom", "roomName" + (int)mRoomID.Value);
            Btn_Select.gameObject.SetActive(false);
            Btn_Remove.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 添加逍遥神弃
    /// </summary>
    private void OnBtn_SelectClick()
    {
        // The row is not redrawn here on success; it redraws when the change event for its ini_id
        // arrives.
        GodHeadRoomController.Instance.RequestAddGodHead(mData.godHood.ini_id,(bool ret, string msg)=> {
            if (ret)
            {
                GodHeadRoomController.Instance.UpdateGodHeadUnit();
            }
            else
            {
                TopMsgController.Instance.showMsg(msg);
            }
        });
    }

    /// <summary>
    /// 卸载逍遥神弃
    /// </summary>
    private void OnBtn_RemoveClick()
    {
        // Removal needs the room the god head is in; with no room the click is only logged.
        if (!mRoomID.HasValue)
        {
            Debug.LogError("卸载宠物参数失败");
            return;
        }
        
        GodHeadRoomController.RoomID tID = mRoomID.Value;
        GodHeadRoomController.Instance.RequestRemoveGodHead(mData.godHood.ini_id, tID, (bool ret, string msg) => {
            if (ret)
            {
                GodHeadRoomController.Instance.UpdateGodHeadUnit();
            }
            else
            {
                TopMsgController.Instance.showMsg(msg);
            }
        });
    }

    public void OnGodHeadRoomGodHeadChange(object[] mess)
    {
        // The first event argument must be a boxed int holding an ini_id, or the cast throws;
        // other rows ignore ids that aren't theirs.
        int tID = (int)mess[0];
        if(tID == mData.godHood.ini_id)
        {
            UpdateView();
        }
    }
}
