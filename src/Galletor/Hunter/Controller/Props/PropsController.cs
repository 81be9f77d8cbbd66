using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.View.Props;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.Props
{
  public class PropsController : DialogBaseController<PropsView>
  {
    #region 单例模式

    public static PropsController Instance { get { return mInstance; } }

    private static readonly PropsController mInstance = new PropsController();
    #endregion

    #region 装备道具使用确认框点击按钮类型
    /// <summary> 装备道具使用确认框点击按钮类型. </summary>
    public class PackageBtnName
    {
      /// <summary> 装备. </summary>
      public const string Equip_Btn = "equip_Btn";

      /// <summary> 分解. </summary>
      public const string Melt_Btn = "melt_btn";
    }
    #endregion

    #region 购买装备道具使用确认框点击按钮类型

    public class EquipBuyBtnName
    {
      /// <summary> 购买. </summary>
      public const string Buy_Btn = "buy_Btn";
    }
    #endregion

    #region 强化本身装备道具使用确认框点击按钮类型

    public class AttrUserBtnName
    {
      /// <summary> 强化. </summary>
      public const string Forge_Btn = "forge_Btn";

      /// <summary> 进阶. </summary>
      public const string Disboard_Btn = "disboard_Btn";

      /// <summary> 转移. </summary>
      public const string Change_Btn = "change_Btn";
    }
    #endregion

    #region 装备材料使用确认框点击按钮类型

    public class MaterialBtnName
    {
      /// <summary> 出售. </summary>
      public const string Sell_Btn = "sell_btn";

      /// <summary> 关闭. </summary>
      public const string Close_Btn = "close_btn";

     }
    #endregion

    #region 装备使用类型道具使用确认框点击按钮类型
    public class UseItemBtnName
    {
      /// <summary> 出售. </summary>
      public const string Sell_Btn = "sell_btn";

      /// <summary> 使用. </summary>
      public const string Use_Btn = "use_btn";
    }
    #endregion

    #region 全部使用点击按钮类型

    /// <summary> 全部使用点击按钮类型. </summary>
    public class AllUseItemName
    {
      /// <summary> 使用 按钮. </summary>
      public const string Use_Btn = "uses_btn";

      /// <summary> 全部使用 按钮. </summary>
      public const string AllUse_Btn = "alluse_btn";
    }
    #endregion

    #region 购买道具使用确认框点击按钮类型

    public class ItemBuyBtnName
    {
      /// <summary> 购买. </summary>
      public const string Buy_Btn = "buy_Btn";
    }
    #endregion

    #region 弹出使用框 对于谁的使用界面

    /// <summary>
    /// Selects which button set the props dialog shows; 0 means no buttons.
    /// </summary>
    public enum PropsButton
    {
      /// <summary> The null button. </summary>
      NullBtn = 0,

      /// <summary> 背包要求显示使用按钮. </summary>
      Package = 1,

      /// <summary> 商店要求显示购买按钮. </summary>
      EquipBuy = 2,

      /// <summary> 自身要求显示强化 进阶按钮并非显示其他按钮. </summary>
      AttrUser = 3,

      /// <summary> 材料使用界面显示 . </summary>
      material = 4,

      /// <summary> 使用类道具  . </summary>
      useItem = 5,

      /// <summary> 多个 . </summary>
      alluseItem = 6,

      /// <summary> 多个 . </summary>
      useandbuy = 7,

      /// <summary> 多个 . </summary>
      ItemBuy = 8,

      /// <summary> 神装界面 . </summary>
      GodHeadAttrUser = 9,

      /// <summary> 神装背包 . </summary>
      GodHeadPackage = 10,
    }
    #endregion
  }
}
