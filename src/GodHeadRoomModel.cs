/*
 * Runs the idle reward room: it works out how much damage the boss has taken since rewards were
 * last collected and turns that damage into reward piles shown as pooled RoomItem pickups. Init
 * reads the time and group caps, and Battle then sets up the HUD, spawns the boss and the godhead
 * units, and calls UpdateData and then InitItem. UpdateData fills mSimpleList for the exp room and
 * for an ID of 0, and mItemsList for the other rooms; InitItem turns both lists into pickups.
 * AddData adds pickups while the room is open, GetItemAwardMess totals the lists into the award,
 * and EndBattle recycles everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using RoomVO = Galletor.Hunter.Model.VO.Common.GodHeadRoomDataVO.RoomVO;

/// <summary>
/// 渡劫房间 数据
/// </summary>
public class GodHeadRoomModel
{
    /// <summary>
    /// Caps the seconds counted since the last collection; both update paths and GetNewAttackValue
    /// clamp to it.
    /// </summary>
    public static int MAX_TIME;
    /// <summary>
    /// Caps the number of piles in UpdateSimpleData and the piles per group in UpdateItemData.
    /// </summary>
    public static int TOTLE_ITEM_COUNT;
    private const int MAX_ITEM_COUNT = 200;
    /// <summary>
    /// Seconds per pile in UpdateSimpleData; with 1, every counted second becomes one pile until
    /// the cap.
    /// </summary>
    public static int PER_SECOND = 1; // 秒
    public static int ADD_PER_SECOND = 1;
    /// <summary>
    /// AddItemData multiplies the per-second attack by this, so each item tick counts five seconds
    /// of damage.
    /// </summary>
    public static int Item_ADD_PER_SECOND = 5;
    /// <summary>
    /// Pile sizes for gold or exp; GetItemAwardMess sums it for those rooms.
    /// </summary>
    private List<long> mSimpleList = new List<long>();

    public List<long> GetSimpleList()
    {
        return mSimpleList;
    }

    private List<RoomItem> mRoomItemList = new List<RoomItem>();
    /// <summary>
    /// One entry per item pickup as (itemID, count); GetItemAwardMess merges entries by ID.
    /// </summary>
    private List<KeyValuePair<int, long>> mItemsList = new List<KeyValuePair<int, long>>();
    /// <summary>
    /// Pickups of each item in one group, built by UpdateItemData.
    /// </summary>
    private Dictionary<int, long> mItemDictGroup = new Dictionary<int, long>(); // 这是分组个数
    /// <summary>
    /// UpdateItemData replaces this dictionary instead of clearing it, so a reference taken earlier
    /// from GetItemDict keeps the old totals.
    /// </summary>
    private Dictionary<int, long> mItemDict = new Dictionary<int, long>(); // 这是物品个数 最终要给的个数
    public Dictionary<int, long> GetItemDict()
    {
        return mItemDict;
    }

    /// <summary>
    /// Item ID to roll weight, parsed in UpdateItemData; GetOneItem needs it and mTotleWeight
    /// filled first.
    /// </summary>
    private Dictionary<int, int> mItemWeightDict = new Dictionary<int, int>();
    private int mTotleWeight;

    private RoomVO mRoomVO;

    public Unit mBossUnit;

    /// <summary>
    /// Damage carried over between AddItemData ticks until it is enough for at least one item.
    /// </summary>
    private long preAttack;

    private List<Unit> mGodHeadList = new List<Unit>();
    private GodHeadRoomController.RoomID mRoomID = GodHeadRoomController.RoomID.exp;

    /// <summary>
    /// Only reads the config caps and sets the room; Battle and the reward methods depend on
    /// mRoomID being set here.
    /// </summary>
    public void Init(GodHeadRoomController.RoomID roomID)
    {
        MAX_TIME = StaticHttpData.Instance.GetConstantByKey("godhead_maxtime");
        TOTLE_ITEM_COUNT = StaticHttpData.Instance.GetConstantByKey("godhead_maxgroup");
        mRoomID = roomID;
    }
    public Unit mPlayerUnit;
    /// <summary>
    /// Coroutine that stays alive while the controller's mIsShow is true and clears the godhead HUD
    /// state after it goes false.
    /// </summary>
    public IEnumerator Battle(Unit currentPlayer)
    {
        mPlayerUnit = currentPlayer;
        CombatHud.Instance.PlayFadeAnim(1);

        yield return new WaitForSeconds(0.5f);

        // The room-name text key uses the numeric room ID.
        CombatHud.Instance.SetMapName(LanguageSystem.Instance.getText("GodHeadRoom", "roomName" + (int)mRoomID));
        CombatHud.Instance.PlayerSkillPanel.clear();
        CombatHud.Instance.SetGodheadState(true);

        // mRoomVO must be set before UpdateGodHeadUnit, which reads its godhead IDs and speed
        // level.
        mRoomVO = GodHeadRoomController.Instance.GetData(mRoomID);

        currentPlayer.transform.localPosition = new Vector3(0, 0, 2.5f);
        currentPlayer.transform.rotation = Quaternion.Euler(0, 0, 0);
        currentPlayer.HPbar.gameObject.SetActive(false);

        // This key takes the enum's name, unlike the numeric room ID used in the other keys.
        int bossID = StaticHttpData.Instance.GetConstantByKey("godhead_boosID_" + mRoomID);
        mBossUnit = CreatBoss(bossID);
        UpdateGodHeadUnit();

        // UpdateData has to run before InitItem, which only creates pickups from the lists filled
        // here.
        UpdateData();

        InitItem();

        currentPlayer.gameObject.SetActive(false);

        yield return null;
        // The boss HP bar text is set one frame after the boss is spawned.
        mBossUnit.HPbar.SetValueText("不死之身");

        while (GodHeadRoomController.Instance.mIsShow)
        {
            yield return null;

        }

        CombatHud.Instance.SetGodheadState(false);
        yield return null;
    }

    public int GetHpToItem()
    {
        // Damage per reward unit for this room; every reward count divides by it.
        return StaticHttpData.Instance.GetConstantByKey("godhead_hp_to_item" + (int)mRoomID);
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    public void UpdateData()
    {
        if (mRoomID == GodHeadRoomController.RoomID.exp || mRoomID == 0)
        {
            UpdateSimpleData();
        }
        else
        {
            UpdateItemData();
        }
    }

    /// <summary>
    ///  增加数据
    /// </summary>
    public void AddData()
    {
        if (mRoomID == GodHeadRoomController.RoomID.exp || mRoomID == 0)
        {
            AddSimpleData();
        }
        else
        {
            AddItemData();
        }
    }

    /// <summary>
    /// Worked example: attack 100 gives 100*5 = 500; with 1200 per item the count is 0 and 500 is
    /// carried. The next tick gives 1000, also carried, and the one after gives 1500, which makes 1
    /// item. The carry resets to 0, so the 300 left over is dropped. A positive count adds a random
    /// item to the pickup list, the scene and mItemDict.
    /// </summary>
    private void AddItemData()
    {
        RoomVO vo = GodHeadRoomController.Instance.RoomVO;
        long cur = vo.FinalAttackValue(mRoomID) * Item_ADD_PER_SECOND + preAttack;

        long count = cur / GetHpToItem();

        if (count > 0)
        {
            preAttack = 0;
            int itemID = GetOneItem();
            mItemsList.Add(new KeyValuePair<int, long>(itemID, count));
            AddItem((int)count, itemID);
            if (mItemDict.ContainsKey(itemID))
            {
                mItemDict[itemID] += count;
            }
            else
            {
                mItemDict.Add(itemID, count);
            }
        }
        else
        {
            preAttack = cur;
        }
    }

    /// <summary>
    /// Worked example: attack 500 with 10 per unit gives 50, and barValue 5 adds Random.Range(0,5),
    /// which is 0 to 4, so the pile is 50 to 54. A pile of 0 adds nothing, so no pickup and no
    /// float text appear.
    /// </summary>
    public void AddSimpleData()
    {
        RoomVO vo = GodHeadRoomController.Instance.RoomVO;
        long cur = vo.FinalAttackValue(mRoomID) * ADD_PER_SECOND;
        long count = cur / GetHpToItem();
        int barValue = (int)(count / 10);
        count += UnityEngine.Random.Range(0, barValue);
        if (count == 0)
        {
            return;
        }
        mSimpleList.Add(count);
        AddGoldItem(count);
        if (GodHeadRoomController.Instance.Model.mBossUnit)
        {
            CombatHud.Instance.ShowFloatText(GodHeadRoomController.Instance.Model.mBossUnit, -vo.FinalAttackValue(mRoomID), false);
        }
    }

    /// <summary>
    /// One hour of damage in reward units: attack*3600/hpToItem, cut to a whole number.
    /// </summary>
    public long GetHourAward()
    {
        RoomVO vo = GodHeadRoomController.Instance.RoomVO;
        float a = vo.FinalAttackValue(mRoomID) * 3600f / GetHpToItem();
        return (long)a;
    }

    /// <summary>
    /// 获取新的攻击伤害
    /// </summary>
    public long GetNewAttackValue()
    {
        RoomVO vo = GodHeadRoomController.Instance.RoomVO;
        int timeDis = TimeManager.NowServer - vo.lastGetAwardTime;
        timeDis = timeDis > MAX_TIME ? MAX_TIME : timeDis;
        int timeNow = vo.lastGetAwardTime + timeDis;
        long totleAttackValue = 0;
        long newAtackValue = (timeNow - vo.bossHpAttackedTime) * vo.FinalAttackValue(mRoomID);
        totleAttackValue = vo.bossHpAttacked + newAtackValue;
        return totleAttackValue;
    }


    public void PlaySkill()
    {

    }


    /// <summary>
    /// 更新简易版数据
    /// </summary>
    private void UpdateSimpleData()
    {
        bool isShowDebug = false;
        mSimpleList.Clear();

        RoomVO vo = GodHeadRoomController.Instance.RoomVO;
        if (isShowDebug)
        {
            Debug.LogError("最后获取时间" + vo.lastGetAwardTime);
        }
        if (isShowDebug)
        {
            Debug.LogError("最后BOSS时间" + vo.bossHpAttackedTime);

        }
        // 算时间
        int timeDis = TimeManager.NowServer - vo.lastGetAwardTime;
        timeDis = timeDis > MAX_TIME ? MAX_TIME : timeDis;
        if (isShowDebug)
        {
            Debug.LogError("有效计算时间" + timeDis + "       " + timeDis / (float)3600 + "h" );
        }
        int timeNow = vo.lastGetAwardTime + timeDis;
        long totleAttackValue = 0;
        if (isShowDebug)
        {
            Debug.LogError("当前秒伤" + vo.attackValue);
        }
        long newAtackValue = (timeNow - vo.bossHpAttackedTime) * vo.FinalAttackValue(mRoomID);
        if (isShowDebug)
        {
            Debug.LogError("老伤害" + vo.bossHpAttacked + "新伤害" + newAtackValue);
        }

        totleAttackValue = vo.bossHpAttacked + newAtackValue;
        if (isShowDebug)
        {
            Debug.LogError("挂机这段时间内一共获得了这么多伤害" + totleAttackValue);
        }
        long totleCount = totleAttackValue / GetHpToItem();
        if (isShowDebug)
        {
            Debug.LogError("获得奖励总数量" + totleCount);

        }
        if (isShowDebug)
        {
            Debug.LogError("lastGetAwardTime" + vo.lastGetAwardTime);
        }
        // Measured from the last award time, not the boss time, so the number of groups follows
        // only the capped elapsed time.
        long fenzu = (timeNow - vo.lastGetAwardTime) / PER_SECOND;

        fenzu = fenzu > TOTLE_ITEM_COUNT ? TOTLE_ITEM_COUNT : fenzu;
        if (fenzu == 0)
        {
            return;
        }
        if (isShowDebug)
        {
            Debug.LogError("获得奖励组数" + fenzu);
        }
        long avergeCount = totleCount / fenzu;
        if (avergeCount == 0)
        {
            return;
        }
        if (isShowDebug)
        {
            Debug.LogError("每组平均个数" + avergeCount);
        }
        int barValue = (int)avergeCount / 10;
        // Limits the loop to 301 piles; any total left after that is not added.
        int debugCount = 300;
        while (totleCount > 0 && debugCount >= 0)
        {
            debugCount--;
            long randomCount = avergeCount + UnityEngine.Random.Range(0, barValue);
            randomCount = randomCount > totleCount ? totleCount : randomCount;
            int count = (int)randomCount;
            mSimpleList.Add(count);
            totleCount -= randomCount;
        }
    }

    /// <summary>
    /// 获得一个晦星石
    /// </summary>
    int GetOneItem()
    {
        int roll = UnityEngine.Random.Range(0, mTotleWeight);
        int roll1 = 0;
        foreach (var item in mItemWeightDict)
        {
            roll1 += item.Value;
            if (roll < roll1)
            {
                return item.Key;
            }
        }
        return 30001;
    }

    /// <summary>
    /// 更新晦星石数据
    /// </summary>
    private void UpdateItemData()
    {
        bool isShowDebug = true;

        RoomVO vo = GodHeadRoomController.Instance.RoomVO;
        if (isShowDebug)
        {
            Debug.LogError("最后获取时间" + vo.lastGetAwardTime);
        }
        if (isShowDebug)
        {
            Debug.LogError("最后BOSS时间" + vo.bossHpAttackedTime);

        }
        // 算时间
        int timeDis = TimeManager.NowServer - vo.lastGetAwardTime;
        timeDis = timeDis > MAX_TIME ? MAX_TIME : timeDis;
        if (isShowDebug)
        {
            Debug.LogError("有效计算时间" + timeDis);
        }
        int timeNow = vo.lastGetAwardTime + timeDis;
        long totleAttackValue = 0;
        if (isShowDebug)
        {
            Debug.LogError("当前秒伤" + vo.attackValue);
        }
        if (isShowDebug)
        {
            Debug.LogError("秒伤" + vo.FinalAttackValue(mRoomID));
        }
        if (isShowDebug)
        {
            Debug.LogError("timeNow" + timeNow);
        }
        if (isShowDebug)
        {
            Debug.LogError("vo.bossHpAttacked" + vo.bossHpAttacked);
        }
        long newAtackValue = (timeNow - vo.bossHpAttackedTime) * vo.FinalAttackValue(mRoomID);
        totleAttackValue = vo.bossHpAttacked + newAtackValue;
        if (isShowDebug)
        {
            Debug.LogError("totleAttackValue" + totleAttackValue);
        }

        // The damage total is used as a positive value even when the sum is negative.
        totleAttackValue = totleAttackValue > 0 ? totleAttackValue : -totleAttackValue;

        if (isShowDebug)
        {
            Debug.LogError("挂机这段时间内一共获得了这么多伤害" + totleAttackValue);
        }

        long totleCount = totleAttackValue / GetHpToItem();

        string awardMess = StaticHttpData.Instance.GetConstantDecByKey("godhead_itemaward");
        mItemWeightDict = new Dictionary<int, int>();
        // The config is "id;weight" pairs joined by '#'. int.Parse throws on a malformed pair, and
        // Add throws on a repeated item ID.
        string[] strs = awardMess.Split('#');
        mTotleWeight = 0;
        for (int i = 0; i < strs.Length; i++)
        {
            string[] mess = strs[i].Split(';');
            int itemId = int.Parse(mess[0]);
            int weight = int.Parse(mess[1]);
            mTotleWeight += weight;
            mItemWeightDict.Add(itemId, weight);
        }

        int groupCount = (int)totleCount / TOTLE_ITEM_COUNT;
        int catchCount = 0;
        if (groupCount > 0)
        {
            catchCount = TOTLE_ITEM_COUNT;
        }
        else
        {
            catchCount = (int)totleCount;
            groupCount = 1;
        }
        mItemDictGroup = new Dictionary<int, long>();
        mItemDict = new Dictionary<int, long>();
        foreach (var item in mItemWeightDict)
        {
            // Items whose share rounds down to 0 get no entry in either dictionary.
            int count = (int)((float)(item.Value) / (float)mTotleWeight * catchCount);
            if (count > 0)
            {
                mItemDictGroup.Add(item.Key, count);
                mItemDict.Add(item.Key, groupCount * count);
            }
        }



        mItemsList.Clear();

        foreach (var item in mItemDictGroup)
        {
            for (int i = 0; i < item.Value; i++)
            {
                mItemsList.Add(new KeyValuePair<int, long>(item.Key, groupCount));
            }
        }
    }

    /// <summary>
    /// 结束战斗
    /// </summary>
    public void EndBattle()
    {
        ClearRoomItem();
        ClearGodHeadUnit();
    }

    /// <summary>
    /// Spawns one unit per configured godhead ID. A speed value of 150 becomes a rate of 1.5, which
    /// GodHeadRoomUnit uses as the animation speed and turns into one attack every 1/1.5 s.
    /// </summary>
    public void UpdateGodHeadUnit()
    {
        ClearGodHeadUnit();
        for (int i = 0; i < mRoomVO.godheadIDs.Length; i++)
        {

            Unit unit = CreatGodHead(mRoomVO.godheadIDs[i], i);
            mGodHeadList.Add(unit);
            GodHeadRoomUnit ghUint = unit.GetComponent<GodHeadRoomUnit>();
            // Reuses a GodHeadRoomUnit already on the object, so a pooled unit never gets a second
            // one.
            ghUint = ghUint ? ghUint : unit.gameObject.AddComponent<GodHeadRoomUnit>();

            ghUint.Init(unit);
            float speedRate = GodHeadRoomController.Instance.GetSpeed(mRoomVO.speedLevel, mRoomID) / 100f;

            ghUint.UpdateUnit(speedRate);
            unit.HPbar.gameObject.SetActive(false);
        }

    }

    private void ClearGodHeadUnit()
    {
        for (int i = 0; i < mGodHeadList.Count; i++)
        {
            // Unity's overloaded != also skips units that were already destroyed.
            if (mGodHeadList[i] != null)
            {
                Map.Instance.RemoveUnit(mGodHeadList[i], 0f);
            }
        }
        mGodHeadList.Clear();
    }


    /// <summary>
    /// Clears the reward lists as well, so GetItemAwardMess returns zero or an empty string
    /// afterwards.
    /// </summary>
    public void ClearRoomItem()
    {
        for (int i = 0; i < mRoomItemList.Count; i++)
        {
            PoolManager.Instance.RecoverObject(mRoomItemList[i].gameObject);
        }

        mRoomItemList.Clear();
        mSimpleList.Clear();
        mItemsList.Clear();
    }

    /// <summary>
    /// Current HP comes from the room data and max HP from the NPC config, so the bar shows the
    /// boss's remaining health. The pid is always "m_1".
    /// </summary>
    private Unit CreatBoss(int npcId)
    {
        UnitInfo bossInfo = new UnitInfo();
        NpcVO vo = StaticHttpData.Instance.GetNpc(npcId);

        bossInfo.pid = "m_" + 1;
        bossInfo.type = vo.model;
        bossInfo.name = vo.name;
        bossInfo.camp = 2;
        bossInfo.hp = GodHeadRoomController.Instance.RoomVO.bossHp;
        bossInfo.mhp = vo.hp;
        bossInfo.mp = vo.mp;
        bossInfo.viplv = 0;
        bossInfo.lv = vo.lv;
        bossInfo.icon = vo.icon;
        bossInfo.title = vo.title;
        bossInfo.type2 = vo.type2;

        Unit npc = Map.Instance.SpawnUnit(bossInfo);
        npc.Initialize(bossInfo, false, false, true);
        npc.transform.localPosition = new Vector3(0.8f, 0f, 9f);
        npc.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        // Shown at twice its size, turned 180° to face the player's spot.
        npc.transform.localScale = new Vector3(2, 2, 2);
        return npc;
    }

    /// <summary>
    /// Index 0 stands on the left at x = -4.5, and every other index stands at the same right-hand
    /// spot, x = 4.5.
    /// </summary>
    private Unit CreatGodHead(int godheadId, int index)
    {
        UnitInfo godheadInfo = new UnitInfo();
        GodHeadConfVO vo = StaticHttpData.Instance.GetGodHeadByIniId(godheadId);


        godheadInfo.pid = "g_" + index;
        godheadInfo.type = vo.model;
        godheadInfo.name = vo.name;
        godheadInfo.camp = 2;
        godheadInfo.hp = 2;
        godheadInfo.mhp = vo.hp;
        godheadInfo.viplv = 0;
        godheadInfo.icon = vo.icon;

        Unit npc = Map.Instance.SpawnUnit(godheadInfo);
        npc.Initialize(godheadInfo, false, false, true);
        if (index == 0)
        {
            npc.transform.localPosition = new Vector3(-4.5f, 0, 4);
            npc.transform.localRotation = Quaternion.Euler(new Vector3(0f, 45f, 0f));
            npc.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            npc.transform.localPosition = new Vector3(4.5f, 0, 4);
            npc.transform.localRotation = Quaternion.Euler(new Vector3(0f, -45f, 0f));
            npc.transform.localScale = new Vector3(1, 1, 1);
        }
        return npc;
    }

    /// <summary>
    /// Creates one pooled pickup for each gold/exp pile and for each item pair.
    /// </summary>
    public void InitItem()
    {
        for (int i = 0; i < mSimpleList.Count; i++)
        {
            RoomItem item = PoolManager.Instance.GetObject<RoomItem>("Prefab/roomItem");
            item.Init(mSimpleList[i], mRoomID);
            mRoomItemList.Add(item);

        }

        for (int i = 0; i < mItemsList.Count; i++)
        {
            RoomItem item = PoolManager.Instance.GetObject<RoomItem>("Prefab/roomItem");
            item.Init(mItemsList[i].Value, mRoomID, mItemsList[i].Key);
            mRoomItemList.Add(item);
        }
    }

    public void AddGoldItem(long count)
    {
        RoomItem item = PoolManager.Instance.GetObject<RoomItem>("Prefab/roomItem");
        item.Init(count, mRoomID);
        mRoomItemList.Add(item);
    }

    public void AddItem(int count, int itemID)
    {
        RoomItem item = PoolManager.Instance.GetObject<RoomItem>("Prefab/roomItem");
        item.Init(count, mRoomID, itemID);
        mRoomItemList.Add(item);
    }

    /// <summary>
    /// 获取整体信息 包括 邮件信息
    /// </summary>
    public string GetItemAwardMess(out long gold, out long exp, out PackageInfoVO[] items)
    {
        // 双倍奖励逻辑
        int award_double = UserModel.Instance.RoomDouble ? 2:1;
        gold = 0;
        exp = 0;
        items = null;
        if (mRoomID == GodHeadRoomController.RoomID.simple)
        {
            gold = Utils.Sum(mSimpleList) * award_double;
            return gold.ToString();
        }
        else
        if (mRoomID == GodHeadRoomController.RoomID.exp)
        {
            exp = Utils.Sum(mSimpleList) * award_double;
            return exp.ToString();
        }

        string award = string.Empty;
        Dictionary<int, long> dict = new Dictionary<int, long>();
        // Merges entries by ID. Example: (7,2),(7,2),(9,5) with no doubling give "7_4;9_5", and
        // the trailing ';' is removed below.
        for (int i = 0; i < mItemsList.Count; i++)
        {
            if (dict.ContainsKey(mItemsList[i].Key))
            {
                dict[mItemsList[i].Key] += mItemsList[i].Value;
            }
            else
            {
                dict.Add(mItemsList[i].Key, mItemsList[i].Value);
            }
        }

        List<PackageInfoVO> list = new List<PackageInfoVO>();
        foreach (var pair in dict)
        {
            PackageInfoVO vo = new PackageInfoVO();
            list.Add(vo);
            vo.itemId = vo.userItemId = pair.Key;
            vo.num = pair.Value * award_double;
            award = award + pair.Key + "_" + pair.Value * award_double + ";";
        }
        items = list.ToArray();
        if (award.Length > 0)
        {
            award = award.Remove(award.Length - 1);
        }

        return award;
    }

    public void AddGodHead(int godheadID)
    {
    }

    public void RemoveGodHead(int godheadID)
    {
    }
}
