/// <summary>
/// The activities and offers a build can switch on or off (ActivitySwitch), each a column of the
/// switch table.
/// </summary>
public enum ActivityTypeMenu
{
    MonthLogin,
    SevenLogin,
    SingleRebate,
    Vip,
    BigDiscount,
    ConsumeRebate,
    Treasure,
    AllServerRebate,
    AtriReward,
    ArtifactReturn,
    RedBag,
    ExchangeGift,
    SingleRecharge,
    Worship,
    GiftPackage,
    MonthCard,
    GrowDiamond,
    SpecialBag,
    Examine
}
