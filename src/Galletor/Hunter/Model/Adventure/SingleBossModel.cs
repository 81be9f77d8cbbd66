/*
 * Keeps the single boss state from the server. RequestMain and RequestSingleBossConjure read the
 * same singleBoss fields into public fields, each only when present, and then run their callback.
 * RequestFight starts the fight and hands the combat log back. Conjuring checks the diamond cost
 * locally before sending its request. IsBossOpenTime compares the server time of day against the
 * configured world boss windows.
 */
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using System;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// 单人BOSS
    /// </summary>
    public class SingleBossModel : Singleton<SingleBossModel>, IModel
    {
        /// <summary>
        /// Each of these fields keeps its last value when a reply omits the matching key.
        /// </summary>
        public int Npcid;
        public long Time;
        public bool Flee;
        public int Number;
        public bool LegendBoss;
        public int legendBossNumber;
        public bool continueBossFight;//连续打BOSS

        /// <summary>
        /// Looked up from config on every read and not cached, so it follows Npcid immediately.
        /// </summary>
        public NpcVO Npc
        {
            get { return Singleton<StaticHttpData>.Instance.GetNpc(Npcid); }
        }

        /// <summary>
        /// 请求主界面数据
        /// </summary>
        public void RequestMain(Action callback)
        {
            HTTP.JsonAct("?act=SingleBoss.getInfo", null, (response) =>
            {
                // When singleBoss is absent nothing is updated, and neither the callback nor the
                // view refresh runs.
                if (response.data["singleBoss"] != null)
                {
                    if (response.data["singleBoss"]["time"] != null)
                        Time = (long)response.data["singleBoss"]["time"];
                    if (response.data["singleBoss"]["flee"] != null)
                        Flee = (bool)response.data["singleBoss"]["flee"];
                    if (response.data["singleBoss"]["bossId"] != null)
                        Npcid = (int)response.data["singleBoss"]["bossId"];
                    if (response.data["singleBoss"]["number"] != null)
                        Number = (int)response.data["singleBoss"]["number"];
                    //出传奇王的条件
                    if (response.data["singleBoss"]["legendBoss"] != null)
                        LegendBoss = (bool)response.data["singleBoss"]["legendBoss"];
                    if (response.data["singleBoss"]["legendBossNumber"] != null)
                        legendBossNumber = (int)response.data["singleBoss"]["legendBossNumber"];
                    callback();

                    // The adventure view is refreshed after the callback.
                    AdventureController.Instance.View.OnRefreshOfSeverData();

                }
            });
        }

        /// <summary>
        /// SINGLEBOSS发起战斗
        /// </summary>
        public void RequestFight(Action<CombatLog> callback)
        {
            // The analytics event is sent before the request is made.
            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_SingleBoss, AnalySdkValue.AdventureDetail_SingleBoss_FightClick);
            HTTP.JsonAct("?act=SingleBoss.fight", null, (ret) =>
            {
                if (M6Main.Instance.mShowCombatLog) Debug.Log("SINGLEBOSS_FIGHT！ " + ret.Data.ToJson());
                CombatLog combatData = ret.Data.GetType<CombatLog>();
                callback(combatData);
            });
        }

        /// <summary>
        /// 召唤BOSS.普通型,魔眼
        /// </summary>
        /// <param name="i"> 0: 普通召唤</param>
        public void RequestSingleBossConjure(int i, Action callback, Action callback2, UI3DCamera cemara)
        {
            if (i == 0)
            {
                // The normal conjure cost grows with Number up to a cap: base + Number * step
                // while that is below the max, otherwise the max. With base 10, step 5, max 50 and
                // Number 3 the cost is 25; with Number 9 it is 50.
                var cost = Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_diamond") + Number * Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_add_diamond") < Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_diamond_max")
                    ? Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_diamond") + Number * Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_add_diamond") : Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_diamond_max");
                // The request is not sent when diamonds are short; a notice is shown instead.
                if (cost > Singleton<UserModel>.Instance.Diamond)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"), null, null);
                    return;
                }
            }
            else if (Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_special_diamond") > Singleton<UserModel>.Instance.Diamond)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"), null, null);
                return;
            }
            WWWForm form = new WWWForm();
            // Only i == 1 adds type=true and sends the special analytics event; otherwise no type
            // field is sent.
            if (i == 1)//要转化(在STG实现
                {
                AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_SingleBoss, AnalySdkValue.AdventureDetail_SingleBoss_SuperCallBoss);
                form.AddField("type", "true");
                }
            else
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_SingleBoss, AnalySdkValue.AdventureDetail_SingleBoss_CallBoss);
            }
            HTTP.JsonAct("?act=SingleBoss.conjure", form, (response) =>
            {
                // Reply handling matches RequestMain, except that the adventure view is not
                // refreshed afterwards.
                if (response.data["singleBoss"] != null)
                {
                    if (response.data["singleBoss"]["time"] != null)
                        Time = (long)response.data["singleBoss"]["time"];
                    if (response.data["singleBoss"]["flee"] != null)
                        Flee = (bool)response.data["singleBoss"]["flee"];
                    if (response.data["singleBoss"]["bossId"] != null)
                        Npcid = (int)response.data["singleBoss"]["bossId"];
                    if (response.data["singleBoss"]["number"] != null)
                        Number = (int)response.data["singleBoss"]["number"];
                    //出传奇王的条件
                    if (response.data["singleBoss"]["legendBoss"] != null)
                        LegendBoss = (bool)response.data["singleBoss"]["legendBoss"];
                    if (response.data["singleBoss"]["legendBossNumber"] != null)
                        legendBossNumber = (int)response.data["singleBoss"]["legendBossNumber"];
                    // The callback runs only when the reply carries singleBoss.
                    callback();
                }
            });
        }






        /// <summary>
        /// 判断每日世界bOSS是否开启
        /// </summary>
        public bool IsBossOpenTime
        {
            get
            {
                // The server time of day is built as zero-padded HH:mm:ss, so string order matches
                // time order when the configured times use the same format.
                var timeNow = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                //世界BOSS时间
                string MyTime = string.Format("{0:D2}", timeNow.Hour) + ":" + string.Format("{0:D2}", timeNow.Minute) + ":" + string.Format("{0:D2}", timeNow.Second);
                var worldBossVOs = Singleton<StaticHttpData>.Instance.GetAllWorldBoss();
                foreach (VO.Common.WorldBossVO vo in worldBossVOs)
                {
                    string startTime = vo.end_time;
                    string endTime = vo.start_time;
                    // True when the time of day is strictly after a boss's start_time and strictly
                    // before its end_time; a time equal to either bound does not count.
                    if (MyTime.CompareTo(endTime) == 1 && MyTime.CompareTo(startTime) == -1)
                    {
                        return true;
                    }
                }
                // False when no configured window contains the current time, including when the
                // list is empty.
                return false;
            }
        }




    }
}
