/*
 * Sends game analytics to the AnalySDK Unity plugin: user register, login and profile-update
 * reports built from the user model, custom events and payment events. Each public method returns
 * at once while mActive is false, and each SDK call is wrapped so that an exception is only
 * logged. Events given as a key/value pair, whether as strings or through the two-argument enum
 * overload or TrackEventOnceTime, are queued by TrackEvent(string, string) with per-batch
 * de-duplication. LateUpdate flushes that queue through TrackEventGo, while the four-argument,
 * Hashtable and pay overloads send at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Galletor.Hunter.Model.VO.Common;

using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

using UnityEngine;

public class AnalySDKConfig
{
}

public static class AnalySDKManager
{
    #region 属性
    /// <summary>
    /// When set, each report is also written to the Unity console through Debug.LogError as
    /// Key|Value lines.
    /// </summary>
    private static bool mShowLog = false;
    /// <summary>
    /// Master switch checked first by every public method; while false nothing is queued, sent or
    /// logged.
    /// </summary>
    private static bool mActive = false;
    #endregion

    #region 批量上传数据

    /// <summary>
    /// Set by every TrackEvent(string, string) call, even a duplicate, so the next LateUpdate knows
    /// to flush.
    /// </summary>
    private static bool mNeedUpLoad = false;
    /// <summary>
    /// Pending events in arrival order; mSet holds the same pairs as "key|value" strings so a pair
    /// is queued at most once per batch.
    /// </summary>
    private static List<KeyValuePair<string, string>> mList = new List<KeyValuePair<string, string>>();
    private static HashSet<string> mSet = new HashSet<string>();

    public static void LateUpdate()
    {
        if (mNeedUpLoad)
        {
            mNeedUpLoad = false;
            // The de-dup set is cleared before sending so the next batch starts fresh; sending
            // goes through TrackEventGo, which calls the Hashtable overload, so nothing is added
            // to mList while it is being walked.
            mSet.Clear();
            for (int i = 0; i < mList.Count; i++)
            {
                TrackEventGo(mList[i].Key, mList[i].Value);
            }
            // Cleared only after every queued pair has been handed to TrackEventGo.
            mList.Clear();
        }
    }
    #endregion

    #region 用户账号相关

    /// <summary>
    /// 用户账户注册
    /// </summary>
    public static void UserRegisterEvent()
    {
        if (mActive == false) return;
        UserModel model = Singleton<UserModel>.Instance;
        // Register report: uid, two empty strings and the Register action; both the login and the
        // registration channel get the platform name.
        var user = new com.analysdk.unity3d.ALSDKUser(model.Uid, string.Empty, string.Empty, com.analysdk.unity3d.ALSDKUser.ActionType.Register);
        user.nickName = model.UserName;
        user.gender = model.Sex.ToString();
        user.loginChannel = UpgradeConfig.PlatFormName;
        user.regChannel = UpgradeConfig.PlatFormName;
        // Snapshot taken before the SDK call and used only for the optional log.
        Hashtable map = user.HashtableValue();
        // An SDK failure is logged and swallowed so the caller carries on.
        try
        {
            com.analysdk.unity3d.AnalySDK.userRegist(user);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        if (mShowLog)
        {
            string s = "UserRegisterEvent\n";
            foreach (DictionaryEntry de in map)
            {
                s += string.Format("{0}|{1}\n", de.Key, de.Value);
            }
            Debug.LogError(s);
        }
    }

    /// <summary>
    /// 用户登录
    /// </summary>
    public static void UserLoginEvent()
    {
        if (mActive == false) return;
        UserModel model = Singleton<UserModel>.Instance;
        // Same as registration but with the Login action and no registration channel.
        var user = new com.analysdk.unity3d.ALSDKUser(model.Uid, string.Empty, string.Empty, com.analysdk.unity3d.ALSDKUser.ActionType.Login);
        user.nickName = model.UserName;
        user.gender = model.Sex.ToString();
        user.loginChannel = UpgradeConfig.PlatFormName;
        Hashtable map = user.HashtableValue();
        try
        {
            com.analysdk.unity3d.AnalySDK.userLogin(user);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        if (mShowLog)
        {
            string s = "UserLoginEvent\n";
            foreach (DictionaryEntry de in map)
            {
                s += string.Format("{0}|{1}\n", de.Key, de.Value);
            }
            Debug.LogError(s);
        }

    }


    /// <summary>
    /// 更新用户信息
    /// </summary>
    public static void UserUpdateEvent()
    {
        if (mActive == false) return;
        UserModel model = Singleton<UserModel>.Instance;
        // Update report uses the uid-only constructor and attaches the stat table from
        // GetCustomProperties.
        var user = new com.analysdk.unity3d.ALSDKUser(model.Uid);
        user.nickName = model.UserName;
        user.gender = model.Sex.ToString();
        user.customProperties = GetCustomProperties();
        Hashtable map = user.HashtableValue();
        try
        {
            com.analysdk.unity3d.AnalySDK.userUpdate(user);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        if (mShowLog)
        {
            string s = "UserUpdateEvent\n";
            foreach (DictionaryEntry de in map)
            {
                s += string.Format("{0}|{1}\n", de.Key, de.Value);
            }
            Debug.LogError(s);
        }
    }

    /// <summary>
    /// 自定义属性
    /// </summary>
    static Hashtable GetCustomProperties()
    {
        // Builds a string-valued table of the current player's stats; keys ending in 10 hold the
        // value divided by ten with integer division, e.g. Level 37 gives Level10 "3".
        UserModel model = Singleton<UserModel>.Instance;
        Hashtable CustomProperties = new Hashtable();
        CustomProperties.Add("Level", model.Level.ToString());
        CustomProperties.Add("Level10", (model.Level / 10).ToString());
        CustomProperties.Add("Career", model.Career.ToString());
        CustomProperties.Add("HP", model.HP.ToString());
        CustomProperties.Add("Attack", model.Attack.ToString());
        CustomProperties.Add("Armor", model.Armor.ToString());
        CustomProperties.Add("Gold", model.Gold.ToString());
        CustomProperties.Add("Diamond", model.Diamond.ToString());
        CustomProperties.Add("Viplv", model.Viplv.ToString());
        CustomProperties.Add("SkillsCount", model.Skills.Length.ToString());
        CustomProperties.Add("Likewise", model.Likewise.ToString());
        CustomProperties.Add("Eternal", model.Eternal.ToString());
        CustomProperties.Add("Mount", model.Mount.ToString());
        CustomProperties.Add("Smelting", model.Smelting.ToString());
        CustomProperties.Add("SkillPoint", model.SkillPoint.ToString());
        CustomProperties.Add("SocietyId", model.SocietyId.ToString());
        CustomProperties.Add("contribution", model.contribution.ToString());
        CustomProperties.Add("JoinDays", model.JoinDays.ToString());
        CustomProperties.Add("ContinueDays", model.ContinueDays.ToString());
        // Reads the task id from CombatUIController.Instance, so that instance must exist whenever
        // a profile update is reported.
        CustomProperties.Add("taskId", CombatUIController.Instance.taskid.ToString());
        CustomProperties.Add("taskId10", (CombatUIController.Instance.taskid/10).ToString());
        // Each artifact level key is added only when GetArtifact returns an artifact, so any of
        // these three keys may be absent.
        ArtifactVO artifactVO = null;
        artifactVO = Singleton<StaticHttpData>.Instance.GetArtifact(model.LikewiseCurrent);
        if (artifactVO != null)
        {
            CustomProperties.Add("likewiseCurrentlevel", artifactVO.level.ToString());
        }

        artifactVO = Singleton<StaticHttpData>.Instance.GetArtifact(model._userVO.eternalCurrent);
        if (artifactVO != null)
        {
            CustomProperties.Add("eternalCurrentlevel", artifactVO.level.ToString());
        }

        artifactVO = Singleton<StaticHttpData>.Instance.GetArtifact(model._userVO.mountCurrent);
        if (artifactVO != null)
        {
            CustomProperties.Add("mountCurrentlevel", artifactVO.level.ToString());
        }

        // LevelSum is called with 0 and with 4, and each result is also bucketed by ten, e.g. 125
        // gives "12".
        CustomProperties.Add("SkillAlllevel", model.LevelSum(0).ToString());
        CustomProperties.Add("SkillAlllevel10", (model.LevelSum(0)/10).ToString());
        CustomProperties.Add("TotemAllLevel", model.LevelSum(4).ToString());
        CustomProperties.Add("TotemAllLevel10", (model.LevelSum(4)/10).ToString());
        return CustomProperties;
    }

    #endregion

    /// <summary>
    /// 发送自定义埋点事件
    /// </summary>
    /// <param name="key">事件名</param>
    /// <param name="value">事件值</param>
    public static void TrackEvent(AnalySdkKey key, AnalySdkValue value)
    {
        if (mActive == false) return;
        // Goes through the string overload, so the event waits in the queue until the next
        // LateUpdate.
        TrackEvent(key.ToString(), value.ToString());
    }





    public static void TrackEventOnceTime(AnalySdkKey key, AnalySdkValue value)
    {
        if (mActive == false) return;
        // Persisted flag name built from the key and value names; once it is in PlayerPrefs this
        // pair is never tracked again on this device.
        string s = "AnalySdk_" + key.ToString() + value.ToString();
        if (PlayerPrefs.HasKey(s)) return;
        // The flag is saved before the event is queued, so a repeat call, even within the same
        // frame, already stops at HasKey.
        PlayerPrefs.SetInt(s, 1);
        PlayerPrefs.Save();
        TrackEvent(key, value);
    }


    public static void TrackEvent(AnalySdkKey key, AnalySdkValue value, AnalySdkParam param, string paramValue)
    {
        if (mActive == false) return;
        // Sent immediately as one two-entry table; Hashtable.Add throws ArgumentException if the
        // two names are equal.
        Hashtable map = new Hashtable();
        map.Add(key.ToString(), value.ToString());
        map.Add(param.ToString(), paramValue);

        TrackEvent(map);
    }

    /// <summary>
    /// 发送自定义埋点事件
    /// </summary>
    /// <param name="key">事件名</param>
    /// <param name="value">事件值</param>
    public static void TrackEventGo(string key, string value)
    {
        if (mActive == false) return;
        // Wraps one pair in its own table and sends it at once, bypassing the queue and its
        // de-duplication.
        Hashtable map = new Hashtable();
        map.Add(key, value);
        TrackEvent(map);
    }

    public static void TrackEvent(string key, string value)
    {
        if (mActive == false) return;
        mNeedUpLoad = true; 
        // HashSet.Add returns false for a pair already in this batch, so two identical calls
        // before a flush queue only one entry.
        if (mSet.Add(key+"|"+value))
        {
           mList.Add(new KeyValuePair<string, string>(key,value));
        }
    }


    /// <summary>
    /// 发送自定义埋点事件
    /// </summary>
    /// <param name="custom">自定义属性</param>
    public static void TrackEvent(Hashtable custom)
    {
        if (mActive == false) return;
        try
        {
            // Every table is sent under the single event name "CustomEvent"; the table entries
            // carry the actual names and values.
            com.analysdk.unity3d.AnalySDK.trackEvent("CustomEvent", custom);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

        if (mShowLog)
        {
            string s = string.Empty;
            foreach (DictionaryEntry de in custom)
            {
                s += string.Format("TrackEvent:{0}|{1}\n", de.Key, de.Value);
            }
            Debug.LogError(s);
        }
    }

    public static void trackPayEvent(com.analysdk.unity3d.ALSDKPayEvent payEvent)
    {
        if (mActive == false) return;
        if (mShowLog)
        {
            // Logged before sending, using the id entry of the event's customProperties, its
            // content and its amount.
            Debug.LogError("trackPayEvent:rechangeid = " + payEvent.customProperties["id"] +
                           "|rechangename = " + payEvent.payContent + 
                           "|Money = " + payEvent.payMoney);
        }

        try
        {
            com.analysdk.unity3d.AnalySDK.trackPayEvent(payEvent);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

}
