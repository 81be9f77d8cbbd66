/*
 * Looks up per-activity on/off strings from a list of switch records taken from static HTTP data.
 * It uses the record whose sid equals the app version and platform name joined by an underscore.
 * The first read of Instance creates the object, loads the list and passes the GiftPackage switch
 * value to GiftPackageModel. GetSwitch treats only the exact string "1" as on. The review state
 * comes from UpgradeModel, not from the list.
 */
using System.Collections.Generic;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Util;

public class ActivitySwitch
{
    private static ActivitySwitch _Instance;
    /// <summary>
    /// Replaced wholesale by Init; GetSwitchString treats a null or empty list as having no
    /// switches.
    /// </summary>
    private List<ActivitySwitchTemplet> mList = new List<ActivitySwitchTemplet>();

    public ActivitySwitch()
    {
        
    }

    public static ActivitySwitch Instance
    {
        get
        {
            // The list is loaded only on this first access, so later reads reuse whatever Init
            // fetched then.
            if (_Instance == null)
            {
                _Instance = _Instance ?? new ActivitySwitch();
                _Instance.Init();
            }
            return _Instance;
        }
    }

    private void Init()
    {
        // The list must be assigned before the GiftPackage lookup below, or that lookup would see
        // the empty initial list and pass string.Empty.
        mList = Singleton<StaticHttpData>.Instance.GetActivitySwitch();
        Singleton<GiftPackageModel>.Instance.SetState(GetSwitchString(ActivityTypeMenu.GiftPackage));
    }

    public bool GetSwitch( ActivityTypeMenu type)
    {
        // Only exact "1" counts as on; empty, null, "0" or any other text gives false.
        return GetSwitchString(type) == "1";
    }

    public string GetSwitchString(ActivityTypeMenu type)
    {
        // Example: AppVersion "1.2.0" and platform "ios" give the key "1.2.0_ios".
        string lslim = UpgradeConfig.AppVersion + "_" + UpgradeConfig.PlatFormName;
        if (mList == null || mList.Count == 0)
        {
            return string.Empty;
        }
        // Null entries are skipped, and with duplicate sids the first match wins.
        ActivitySwitchTemplet templet = mList.Find(m => m != null ? m.sid == lslim : false );
        if (templet != null)
        {
            // Each case returns the field with the same name. An unmatched key or an enum value
            // without a case gives string.Empty, and a field left unset returns null.
            switch (type)
            {
                case ActivityTypeMenu.MonthLogin:
                    return templet.MonthLogin;
                case ActivityTypeMenu.SevenLogin:
                    return templet.SevenLogin;
                case ActivityTypeMenu.SingleRebate:
                    return templet.SingleRebate;
                case ActivityTypeMenu.Vip:
                    return templet.Vip;
                case ActivityTypeMenu.BigDiscount:
                    return templet.BigDiscount;
                case ActivityTypeMenu.ConsumeRebate:
                    return templet.ConsumeRebate;
                case ActivityTypeMenu.Treasure:
                    return templet.Treasure;
                case ActivityTypeMenu.AllServerRebate:
                    return templet.AllServerRebate;
                case ActivityTypeMenu.AtriReward:
                    return templet.AtriReward;
                case ActivityTypeMenu.ArtifactReturn:
                    return templet.ArtifactReturn;
                case ActivityTypeMenu.RedBag:
                    return templet.RedBag;
                case ActivityTypeMenu.ExchangeGift:
                    return templet.ExchangeGift;
                case ActivityTypeMenu.SingleRecharge:
                    return templet.SingleRecharge;
                case ActivityTypeMenu.Worship:
                    return templet.Worship;
                case ActivityTypeMenu.GiftPackage:
                    return  templet.GiftPackage;
                case ActivityTypeMenu.MonthCard:
                    return templet.MonthCard;
                case ActivityTypeMenu.GrowDiamond:
                    return templet.GrowDiamond;
                case ActivityTypeMenu.SpecialBag:
                    return templet.SpecialBag;
                case ActivityTypeMenu.Examine:
                    return templet.Examine;
            }
        }
        return string.Empty;
    }

    public bool IsExamineState()
    {
        return UpgradeModel.Instance.IsExamineVersion;
    }
}
