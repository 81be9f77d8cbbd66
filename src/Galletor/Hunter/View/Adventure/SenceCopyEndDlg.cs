/*
 * Result dialog for a finished scene copy. Init sets the map title, then adds one icon for
 * experience, one for gold and one per entry in the item string to the grid. Awake fills the title
 * and tips text after the base setup.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyEndDialog")]
    public class SenceCopyEndDlg : DialogBase
    {
        public Text NameText;
        public GameObject GridGO;

        //dropItemInfo = item.id 子弹物品的ID + "_" + item.num  数量 + ";" 分号隔开
        public void Init(string mapName, int exp, int gold, string items)
        {
            // The map name is inserted into a localized template.
            NameText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SenceCopyEndDlg", "NameText", mapName);

            //经验
            GameObject expGo = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", GridGO.transform);
            expGo.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/common/icon_EXP_88x88");
            expGo.transform.Find("NumText").GetComponent<Text>().text = string.Format("x{0}", exp);

            GameObject goldGo = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", GridGO.transform);
            goldGo.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/common/icon_gold_88x88");
            goldGo.transform.Find("NumText").GetComponent<Text>().text = string.Format("x{0}", gold);

            // The item string is split on ';' and empty pieces are skipped; for example,
            // "1001_2;1002_5;" yields two entries and drops the trailing empty piece.
            if (!string.IsNullOrEmpty(items))
            {
                var strArr = items.Split(';');
                for (var i = 0; i < strArr.Length; i++)
                {
                    if (string.IsNullOrEmpty(strArr[i]))
                        continue;

                    // The icon is created before the id lookup, so an id with no static item data
                    // leaves an empty icon in the grid.
                    GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", GridGO.transform);
                    var temp = strArr[i].Split('_');
                    if (temp.Length > 0 && StaticHttpData.Instance.GetItem(int.Parse(temp[0])) != null)
                    {
                        item.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/" + StaticHttpData.Instance.GetItem(int.Parse(temp[0])).icon);
                        // The count part after '_' is shown as text without parsing.
                        item.transform.Find("NumText").GetComponent<Text>().text = string.Format("x{0}", temp[1]);
                    }
                }
            }
        }

        protected override void Awake()
        {
            // Base setup runs before the title and tips labels are filled.
            base.Awake();
            transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyEndDlg", "Title");
            transform.Find("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SenceCopyEndDlg", "Tips");
        }
    }

}
