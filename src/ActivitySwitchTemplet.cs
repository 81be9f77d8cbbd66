/*
 * Holds one switch row: an id, the sid key that ActivitySwitch matches against "version_platform",
 * and one string per activity, where "1" means enabled.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Upgrade;

public class ActivitySwitchTemplet
{
    public int id;
    public string sid;
    public string MonthLogin;
    public string SevenLogin;
    public string SingleRebate;
    public string Vip;
    public string BigDiscount;
    public string ConsumeRebate;
    public string Treasure;
    public string AllServerRebate;
    public string AtriReward;
    public string ArtifactReturn;
    public string RedBag;
    public string ExchangeGift;
    public string SingleRecharge;
    public string Worship;
    public string GiftPackage;
    public string MonthCard;
    public string GrowDiamond;
    public string SpecialBag;
    public string Examine;
}
