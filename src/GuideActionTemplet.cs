using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Util;
using UnityEngine;

public class GuideActionTemplet
{
    public int id;

    public string eGuideActionType;

    /// <summary>
    /// Meaning depends on eGuideActionType.
    /// </summary>
    public int param;

	/// <summary>
	/// 按钮路径>>主界面" MainPanel/LeftPanel/fiveHero
	/// </summary>
    ///关卡地图按钮mapBtn
    ///任意按钮 btn
    //英雄按钮hero
    //军团挑战legion
    //关卡 fight
    //扫荡 sweep
    public string buttonPath; 
}
