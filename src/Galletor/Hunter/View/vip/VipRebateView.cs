/*
 * Declares a scene view bound to the VipGiftBagPanel prefab that exposes title and rule texts and
 * a grid object; beyond what SceneBase supplies, it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.vip
{
    [RequirePrefab("GUI/VipGift/VipGiftBagPanel", EResourcesType.Resources)]
    public class VipRebateView : SceneBase
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;
    }
}
