/*
 * Runs the room screen. Awake wires every button and builds two GodHeadRoomItem rows, one per
 * skill id 0 and 1, for the controller's current room. Room switches plus skill-update, god head
 * change and user level events all route to OnGodHeadRoomGodHeadChange, which rewrites the damage
 * and hourly income texts and re-inits both rows. Update calls the model's AddData on a fixed
 * interval unless a boss unit exists with 0 Hp. Other buttons open the reward and god head
 * dialogs, toggle the sliding item box or quit the battle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Galletor.Hunter;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Recharging;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.Framework;
[RequirePrefab("GUI/GodHeadRoom/GodHeadRoomView")]
public class GodHeadRoomView : SceneBase
{
    public GameObject mItemPrefab;
    public GridLayoutGroup mLayoutGroup;
    public Button mMoveButton;
    public RectTransform mItemBox;
    public Button GoldButton;
    public Button ExpButton;
    public Button MaterialButton;
    public Button ChangeGodHead;
    public Button UpgradSkill;
    public Button GetAward;
    public Button QuitButton;
    public Text CurrentAttackValue;
    public Text AttackForOneHour;
    public Text TotleTime;

    /// <summary>
    /// Keyed by skill id cast from 0 and 1. UpdateItem looks rows up by the same keys, so it needs
    /// InitItem to have run first.
    /// </summary>
    public Dictionary<GodHeadRoomController.SkillID, GodHeadRoomItem> mDict = new Dictionary<GodHeadRoomController.SkillID, GodHeadRoomItem>();

    /// <summary>
    /// True while the item box is raised. It is flipped by the click handlers and by
    /// SetupMoveButton.
    /// </summary>
    private bool mIsShowMoveButton = false;
    private float timer;

    protected override void Awake()
    {
        base.Awake();
        mMoveButton.onClick.AddListener(OnMoveButtonClick);
        GoldButton.onClick.AddListener(OnGoldButtonClick);
        ExpButton.onClick.AddListener(OnExpButtonClick);
        MaterialButton.onClick.AddListener(OnMaterialButtonClick);
        UpgradSkill.onClick.AddListener(OnUpgradSkillClick);
        GetAward.onClick.AddListener(OnGetAwardClick);
        ChangeGodHead.onClick.AddListener(OnChangeGodHeadClick);
        QuitButton.onClick.AddListener(OnQuitButtonClick);
        // Rows are built here, so later refreshes only re-init them.
        InitItem(GodHeadRoomController.Instance.mCurrentRoomID);
    }

    //注册房间升级通知
    protected override void OnEnable()
    {
        EventManager.Instance.RegisterEvent(EventKey.OnGodHeadRoomUpdateSkillEvent, OnGodHeadRoomGodHeadChange, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnGodHeadRoomGodHeadChangeEvent, OnGodHeadRoomGodHeadChange, EventManager.Priority.low);
        EventManager.Instance.RegisterEvent(EventKey.OnUserLevelChangeEvent, OnGodHeadRoomGodHeadChange, EventManager.Priority.low);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.Instance.RemoveListening(EventKey.OnGodHeadRoomUpdateSkillEvent, OnGodHeadRoomGodHeadChange);
        EventManager.Instance.RemoveListening(EventKey.OnGodHeadRoomGodHeadChangeEvent, OnGodHeadRoomGodHeadChange);
        EventManager.Instance.RemoveListening(EventKey.OnUserLevelChangeEvent, OnGodHeadRoomGodHeadChange);

    }

    public override void Show()
    {
        base.Show();
        HUDController.Instance.SetHudState(HUDViewState.PlayerBar);
        // Disables the main PlayLogServer component while this screen is shown.
        M6Main.Instance.PlayLogServer.enabled = false;
        OnShow();
    }

    public void Update()
    {
        // With a boss unit at 0 Hp the timer is held at 0, so no data is added. With no boss unit,
        // accumulation goes on.
        if (GodHeadRoomController.Instance.Model.mBossUnit != null && GodHeadRoomController.Instance.Model.mBossUnit.Properties.Hp == 0)
        {
            timer = 0;
            return;
        }
        timer += Time.deltaTime;
        if (timer > GodHeadRoomModel.ADD_PER_SECOND)
        {
            timer = 0;
            GodHeadRoomController.Instance.Model.AddData();
        }
    }


    public void InitItem(GodHeadRoomController.RoomID roomID)
    {
        // Dictionary.Add throws on an existing key, so a second call on the same view would fail
        // at skill id 0.
        for (int i = 0; i < 2; i++)
        {
            var item = CreatItem();
            mDict.Add((GodHeadRoomController.SkillID)i, item);
            item.Init(roomID, (GodHeadRoomController.SkillID)i);
            item.gameObject.SetActive(true);
        }
        // Fills the header texts and re-inits the rows just created.
        OnGodHeadRoomGodHeadChange();
    }

    private void UpdateItem()
    {
        for (int i = 0; i < 2; i++)
        {
            mDict[(GodHeadRoomController.SkillID)i].Init(GodHeadRoomController.Instance.mCurrentRoomID, (GodHeadRoomController.SkillID)i);
        }
    }

    /// <summary>
    /// Reads everything from controller state, so it works both as an event handler and as a direct
    /// call. The mess argument is ignored.
    /// </summary>
    private void OnGodHeadRoomGodHeadChange(object[] mess = null)
    {
        var attr = GodHeadRoomController.Instance.RoomVO.FinalAttackValue(GodHeadRoomController.Instance.mCurrentRoomID);
        CurrentAttackValue.text = "当前秒伤:" + attr;
        var award = GodHeadRoomController.Instance.Model.GetHourAward();
        AttackForOneHour.text = "预计收益:" + award + LanguageSystem.Instance.getText("GodHeadRoom", "item" + (int)GodHeadRoomController.Instance.mCurrentRoomID) + " /小时";
        TotleTime.text = "挂机时间上限8小时";
        UpdateItem();
    }

    public GodHeadRoomItem CreatItem()
    {
        GameObject go = GameObject.Instantiate(mItemPrefab) as GameObject;
        GodHeadRoomItem script = go.GetComponent<GodHeadRoomItem>();
        script.transform.SetParent(mLayoutGroup.transform, false);

        return script;
    }

    /// <summary>
    /// Callers flip mIsShowMoveButton and pass its negation, so the inequality check holds and the
    /// flag ends at the value they set. E.g. starting from false, a click sets it to true, the box
    /// slides from y -140 to 150 over 0.5 s, and the button then rotates to 180 degrees. The next
    /// click slides the box back and rotates the button to 0.
    /// </summary>
    private void SetupMoveButton(bool turntoShow)
    {
        if (mIsShowMoveButton != turntoShow)
        {
            mIsShowMoveButton = !turntoShow;
            var begin = mIsShowMoveButton ? new Vector3(0, -140, 0) : new Vector3(0, 150, 0);
            var end = mIsShowMoveButton ? new Vector3(0, 150, 0) : new Vector3(0, -140, 0);
            mItemBox.anchoredPosition3D = begin;
            mItemBox.DOAnchorPos3D(end, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                mMoveButton.transform.localRotation = Quaternion.Euler(0, 0, mIsShowMoveButton ? 180 : 0);
            });
        }
    }

    private void OnMoveButtonClick()
    {
        mIsShowMoveButton = !mIsShowMoveButton;
        SetupMoveButton(!mIsShowMoveButton);
    }

    private void OnGoldButtonClick()
    {
        // Clicking the current room's button does nothing. Otherwise the controller switches room
        // and the texts and rows are refreshed for it.
        if (GodHeadRoomController.Instance.mCurrentRoomID == GodHeadRoomController.RoomID.gold) return;
        GodHeadRoomController.Instance.GoToRoom(GodHeadRoomController.RoomID.gold);
        OnGodHeadRoomGodHeadChange();
    }

    private void OnExpButtonClick()
    {
        if (GodHeadRoomController.Instance.mCurrentRoomID == GodHeadRoomController.RoomID.exp) return;
        GodHeadRoomController.Instance.GoToRoom(GodHeadRoomController.RoomID.exp);
        OnGodHeadRoomGodHeadChange();
    }

    private void OnMaterialButtonClick()
    {
        if (GodHeadRoomController.Instance.mCurrentRoomID == GodHeadRoomController.RoomID.material) return;
        GodHeadRoomController.Instance.GoToRoom(GodHeadRoomController.RoomID.material);
        OnGodHeadRoomGodHeadChange();
    }

    private void OnUpgradSkillClick()
    {
        // Same toggle as the move button, sliding the item box.
        mIsShowMoveButton = !mIsShowMoveButton;
        SetupMoveButton(!mIsShowMoveButton);
    }

    public static long ttt()
    {
        // Hourly award times 24, e.g. 500 per hour gives 12000.
        return GodHeadRoomController.Instance.Model.GetHourAward() * 24;
    }

    private void OnGetAwardClick()
    {
        // The first callback creates a recharge order from the config of recharge type 8. The
        // second requests the award, closing the dialog on success and otherwise showing the
        // server message.
        var dialog = GodHeadRoomAwardDialog.Create();
        DialogSystem.Instance.Show(dialog);
        dialog.SetData(() =>
        {
            var config = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType(8);
            Singleton<RechargeModel>.Instance.CreateOrder(config, null, null, null);
        }, () =>
        {
            GodHeadRoomController.Instance.RequestGetAward((ret, msg) =>
            {
                if (ret)
                {
                    dialog.close();
                }
                else
                {
                    TopMsgController.Instance.showMsg(msg);
                }
            });
        });
    }

    private void OnChangeGodHeadClick()
    {
        // The dialog is shown before SetData fills it.
        var dialog = GodHeadRoomDialog.Create();
        DialogSystem.Instance.Show(dialog);
        dialog.SetData();
    }

    private void OnQuitButtonClick()
    {
        GodHeadRoomController.Instance.QuitBattle(true);
    }
}
