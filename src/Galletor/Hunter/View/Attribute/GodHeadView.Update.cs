using UnityEngine;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    public partial class GodHeadView
    {
        /// <summary>
        /// 升星信息: the god head's stats, the experience gathered towards its next star and what
        /// one star-up costs. isChange animates the bar (and lights the new star when one was
        /// gained).
        /// </summary>
        public void UpdateGodHead(bool isChange)
        {
            Txt_Life.text = _godHead.godHood.hp.ToString();
            Txt_Defense.text = _godHead.godHood.armor.ToString();
            Txt_Fighting.text = _godHead.godHood.attack.ToString();

            // The data of the next star: ten stars to a rank, counted from rank 1.
            var starData = StaticHttpData.Instance.GetGodHeadStarById(((_godHead.godHood.lv - 1) * 10) + _godHead.godHood.star + 1);
            if (starData == null)
            {
                SetProgress(0, 0, false);
                return;
            }
            SetProgress(_godHead.godHood.exp, starData.star_exp, isChange);

            var item = StaticHttpData.Instance.GetItem(starData.item_id);
            if (item == null)
                return;
            SetStroneInfo(CachedTransform.Find("Bottom2/consumebg").gameObject, item, starData.num);
            long stone = PackageModel.Instance.GetItemNumById(starData.item_id, true);
            string colors = string.Format(stone >= starData.num ? "<color=#00ff00>{0}/{1}</color>" : "<color=#ff0000>{0}/{1}</color>", stone, starData.num);
            Txt_Consume.text = LanguageSystem.Instance.getReplaceTxt("GodHeadView", "advanceconsume", GodHeadController.qualityColor[item.quality], item.name, colors);
        }
    }
}
