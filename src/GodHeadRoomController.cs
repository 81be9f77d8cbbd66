using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Maps;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using RoomVO = Galletor.Hunter.Model.VO.Common.GodHeadRoomDataVO.RoomVO;

/// <summary>
/// 仙府. The god heads' rooms: the player puts god heads in a room, where they strike its boss
/// for gold, experience or materials while the player is away. This keeps the rooms as the server
/// sends them, runs the room shown in the combat map, and sends the room's acts.
/// </summary>
public class GodHeadRoomController : BasicSceneController<GodHeadRoomView>
{
    #region 单例模式
    public static GodHeadRoomController Instance { get { return mInstance; } }

    private static readonly GodHeadRoomController mInstance = new GodHeadRoomController();
    #endregion

    /// <summary>
    /// The rooms, by what they give. simple is the gold room, the one whose pickups are plain
    /// counts.
    /// </summary>
    public enum RoomID
    {
        gold = 0,
        simple = 0,
        exp = 1,
        Exp = 1,
        material = 2,
    }

    /// <summary>
    /// The two skills of a room, each raised by level.
    /// </summary>
    public enum SkillID
    {
        attack = 0,
        speed = 1,
    }

    /// <summary>
    /// The room shown, and whether it is on the screen; the battle of the room runs while it is.
    /// </summary>
    public RoomID mCurrentRoomID = RoomID.gold;
    public bool mIsShow;

    private GodHeadRoomModel mModel = new GodHeadRoomModel();
    private GodHeadRoomDataVO mData;

    public GodHeadRoomModel Model
    {
        get { return mModel; }
    }

    /// <summary>
    /// The data of the room shown.
    /// </summary>
    public RoomVO RoomVO
    {
        get { return GetData(mCurrentRoomID); }
    }

    public RoomVO GetData(RoomID roomID)
    {
        RoomVO vo;
        if (mData == null || mData.roomDatas == null || !mData.roomDatas.TryGetValue(roomID, out vo))
            return null;
        return vo;
    }

    /// <summary>
    /// The room the god head ini_id is in, or null when it is in none.
    /// </summary>
    public RoomID? GetGodHeadState(int ini_id)
    {
        if (mData == null || mData.roomDatas == null)
            return null;
        foreach (KeyValuePair<RoomID, RoomVO> pair in mData.roomDatas)
        {
            if (pair.Value.godheadIDs != null && Array.IndexOf(pair.Value.godheadIDs, ini_id) >= 0)
                return pair.Key;
        }
        return null;
    }

    /// <summary>
    /// The speed (in percent) that the speed level gives the god heads in roomID.
    /// </summary>
    public int GetSpeed(int speedLevel, RoomID roomID)
    {
        GodHeadRoomVO vo = StaticHttpData.Instance.GetGodHeadRoomByLevel(speedLevel);
        if (vo == null)
            return 100;
        switch (roomID)
        {
            case RoomID.exp:
                return vo.exp_speed;
            case RoomID.material:
                return vo.material_speed;
            default:
                return vo.gold_speed;
        }
    }

    #region 房间

    /// <summary>
    /// Shows the room mCurrentRoomID and starts its battle in the combat map.
    /// </summary>
    public void Open()
    {
        Show();
        mIsShow = true;
        StartBattle();
    }

    /// <summary>
    /// Turns to another room: the battle of the one shown ends and that of roomID starts.
    /// </summary>
    public void GoToRoom(RoomID roomID)
    {
        mCurrentRoomID = roomID;
        if (!mIsShow)
            return;
        mModel.EndBattle();
        Map.Instance.RemoveUnit(mModel.mBossUnit, 0f);
        StartBattle();
        EventManager.Instance.TriggerEvent(EventKey.OnGodHeadRoomGodHeadChangeEvent);
    }

    /// <summary>
    /// Leaves the room: its battle ends, and with closeView the screen goes too.
    /// </summary>
    public void QuitBattle(bool closeView)
    {
        mIsShow = false;
        mModel.EndBattle();
        Unit player = mModel.mPlayerUnit;
        if (player != null)
            player.gameObject.SetActive(true);
        if (closeView)
            Close();
    }

    /// <summary>
    /// Places the god heads of the room shown again, after they changed.
    /// </summary>
    public void UpdateGodHeadUnit()
    {
        if (mIsShow && RoomVO != null)
            mModel.UpdateGodHeadUnit();
    }

    /// <summary>
    /// Forgets the rooms, as on leaving the game.
    /// </summary>
    public void Clear()
    {
        mIsShow = false;
        mData = null;
        mModel = new GodHeadRoomModel();
        mCurrentRoomID = RoomID.gold;
    }

    private void StartBattle()
    {
        mModel.Init(mCurrentRoomID);
        Unit player = Map.Instance.GetUnitById("p_" + UserModel.Instance.Uid);
        M6Main.Instance.StartCoroutine(mModel.Battle(player));
    }

    #endregion

    #region 请求

    /// <summary>
    /// Asks for the rooms; callback gets the answer, an error too.
    /// </summary>
    public void RequestRoomData(Action<GameResponse> callback)
    {
        HTTP.JsonAct("?act=GodheadRoom.main", null, (GameResponse ret) =>
        {
            if (!ret.IsError)
                SetData(ret.data);
            if (callback != null)
                callback(ret);
        }, false);
    }

    /// <summary>
    /// Puts the god head ini_id in the room shown.
    /// </summary>
    public void RequestAddGodHead(int ini_id, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("roomId", (int)mCurrentRoomID);
        form.AddField("ini_id", ini_id);
        Request("?act=GodheadRoom.addGodhead", form, (ret, msg) =>
        {
            if (callback != null)
                callback(ret, msg);
            if (ret)
                EventManager.Instance.TriggerEvent(EventKey.OnGodHeadRoomGodHeadChangeEvent, ini_id);
        });
    }

    public void RequestRemoveGodHead(int ini_id, RoomID roomID, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("roomId", (int)roomID);
        form.AddField("ini_id", ini_id);
        Request("?act=GodheadRoom.removeGodhead", form, (ret, msg) =>
        {
            if (callback != null)
                callback(ret, msg);
            if (ret)
                EventManager.Instance.TriggerEvent(EventKey.OnGodHeadRoomGodHeadChangeEvent, ini_id);
        });
    }

    /// <summary>
    /// Raises skillID of the room shown by a level.
    /// </summary>
    public void RequestUpgradeRoomSkill(SkillID skillID, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("roomId", (int)mCurrentRoomID);
        form.AddField("skillId", (int)skillID);
        Request("?act=GodheadRoom.upgradeSkill", form, (ret, msg) =>
        {
            if (ret)
                EventManager.Instance.TriggerEvent(EventKey.OnGodHeadRoomUpdateSkillEvent);
            if (callback != null)
                callback(ret, msg);
        });
    }

    /// <summary>
    /// Takes what the room shown has gathered: the server gives it, the pickups of the room go
    /// and it starts gathering anew.
    /// </summary>
    public void RequestGetAward(Action<bool, string> callback)
    {
        long gold;
        long exp;
        PackageInfoVO[] items;
        WWWForm form = new WWWForm();
        form.AddField("roomId", (int)mCurrentRoomID);
        form.AddField("award", mModel.GetItemAwardMess(out gold, out exp, out items));
        Request("?act=GodheadRoom.getAward", form, (ret, msg) =>
        {
            if (ret && mIsShow)
            {
                mModel.ClearRoomItem();
                mModel.UpdateData();
                mModel.InitItem();
            }
            if (callback != null)
                callback(ret, msg);
        });
    }

    /// <summary>
    /// Every act of the rooms answers with the rooms as they are now, and what the player got or
    /// spent.
    /// </summary>
    private void Request(string act, WWWForm form, Action<bool, string> callback)
    {
        HTTP.JsonAct(act, form, (GameResponse ret) =>
        {
            if (!ret.IsError)
            {
                SetData(ret.data);
                if (ret.data.Contains("packageChange"))
                    PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                if (ret.data.Contains("award"))
                    TopMsgController.Instance.ShowSlide(ret.data["award"]);
            }
            if (callback != null)
                callback(!ret.IsError, ret.msg);
        }, false);
    }

    /// <summary>
    /// The rooms come keyed by their number.
    /// </summary>
    private void SetData(JsonData data)
    {
        if (!data.Contains("roomDatas"))
            return;
        Dictionary<RoomID, RoomVO> rooms = new Dictionary<RoomID, RoomVO>();
        foreach (KeyValuePair<string, JsonData> pair in data["roomDatas"].asDict())
        {
            rooms[(RoomID)int.Parse(pair.Key)] = pair.Value.GetType<RoomVO>();
        }
        mData = new GodHeadRoomDataVO { roomDatas = rooms };
    }

    #endregion
}
