/// <summary>
/// The events of EventManager. The arguments each carries are the trigger's.
/// </summary>
public enum EventKey
{
    #region 平台SDK
    /// <summary>
    /// Keys are numbered by position from zero, so adding a key anywhere but the end changes the
    /// number of every key after it.
    /// </summary>
    SDKInitSuccessEvent,
    SDKInitFailEvent,
    SDKLoginSuccessEvent,
    SDKSwitchSuccessEvent,
    SDKLogoutSuccessEvent,
    SDKPaySuccessEvent,
    SDKQuitEvent,
    SDKGetPersonInfoEvent,
    GetNotchScreen,
    AppStorePaySuccessEvent,
    AppStorePayFailEvent,
    PayGoodsReachEvent,
    #endregion

    #region 登录与数据
    OnPlatLoginServiceSuccessEvent,
    OnDataConfigDownloadSuccessEvent,
    OnAllDataConfigDownloadSuccessEvent,
    #endregion

    #region 界面
    OnViewShowEvent,
    OnViewShowByServerData,
    OnViewCloseEvent,
    OnDialogShowEvent,
    OnDialogShowByServerData,
    OnDialogShowCompleteEvent,
    OnDialogCloseEvent,
    OnCancelQuitVeiwEvent,
    #endregion

    #region 玩家与玩法
    OnUserInfoUpdateEvent,
    OnUserLevelChangeEvent,
    OnPackageItemUpdateEvent,
    OnPackageViewRecoveryEvent,
    OnMonthCardUpdateEvent,
    SetupLuckBtnStateEvent,
    BossFightSuccessEvent,
    OnGodHeadRoomGodHeadChangeEvent,
    OnGodHeadRoomUpdateSkillEvent,
    #endregion
}
