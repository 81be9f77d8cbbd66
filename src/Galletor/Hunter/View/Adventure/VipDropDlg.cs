/*
 * Fills the ItemGrid of a drop dialog with icons. Init and InitScene split a ';'-separated string
 * whose entries start with an item id before any '_'. They create one item prefab per non-empty
 * entry, show the item's name and open an item tips dialog from the icon. InitSceneCopy adds gold
 * and exp tiles for a scene copy config, then hands its item string to InitScene. Each call
 * appends to whatever ItemGrid already holds.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/VipSenceDropDlg")]
    public class VipDropDlg : DialogBase
    {
        public GameObject ItemGrid;

        // Use this for initialization
        public void Init(string ItemString)
        {
            // Empty entries, such as the one after a trailing ';', are skipped rather than ending
            // the loop; only the id is read and the count is fixed at 1.
            string[] Items = ItemString.Split(';');
            for (int i = 0; i < Items.Length; i++)
            {
                if (string.IsNullOrEmpty(Items[i]))
                {
                    continue;
                }
                string[] temp = Items[i].Split('_');
                if (temp.Length > 0)
                {
                    GameObject editorObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/Itemdo", ItemGrid.transform);
                    PackageInfoVO info = new PackageInfoVO();
                    // int.Parse throws on an entry whose first part is not a number, which ends
                    // the whole call with some icons already created.
                    info.itemId = int.Parse(temp[0]);
                    info.num = 1;
                    editorObj.transform.Find("name").gameObject.SetActive(true);
                    // The name comes from the item VO that PackageInfoVO provides for itemId, so
                    // the id must be set before this read.
                    editorObj.transform.Find("name").GetComponent<Text>().text = info.ItemVO.name;
                    editorObj.GetComponent<View.Activity.ItemIconView>().Init(info, delegate(PackageInfoVO infoVO, object o)
                    {
                        DialogSystem.Instance.ShowItemTipsDialog(infoVO, null, PropsController.PropsButton.NullBtn);
                    });
                   
                }
            }
        }
        public void InitScene(string ItemString, bool IsShow)
        {
            string[] Items = ItemString.Split(';');
            for (int i = 0; i < Items.Length; i++)
            {
                if (string.IsNullOrEmpty(Items[i]) )
                {
                    continue;
                }

                // Unlike Init, no count is set here, and the icon view's Init gets an extra true
                // argument.
                GameObject editorObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/Itemdo", ItemGrid.transform);
                PackageInfoVO info = new PackageInfoVO();
                string[] temp = Items[i].Split('_');
                Debug.Log("Items[i]" + Items[i]);
                info.itemId = int.Parse(temp[0]);
                editorObj.transform.Find("name").gameObject.SetActive(true);
                editorObj.transform.Find("name").GetComponent<Text>().text = info.ItemVO.name;
                editorObj.GetComponent<View.Activity.ItemIconView>().Init(info, delegate(PackageInfoVO infoVO, object o)
                {
                    
                    DialogSystem.Instance.ShowItemTipsDialog(infoVO, null, PropsController.PropsButton.NullBtn);
                },true);
            }
        }

        /// <summary>
        /// 初始化场景副本
        /// </summary>
        /// <param name="data"></param>
        public void InitSceneCopy(SenceCopyConfig data)
        {
            // Gold and exp tiles show only an icon and a name; their amounts are not displayed.
            if (data.rew_gold != 0)
            {
                int Gold = data.rew_gold;
                GameObject editorObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/Itemdo", ItemGrid.transform);
                editorObj.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;
                editorObj.transform.Find("name").gameObject.SetActive(true);
                editorObj.transform.Find("name").GetComponent<Text>().text = "金币";
            }
            if (data.rew_exp != 0 )
            {
                int Exp = data.rew_exp;
                GameObject editorObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/itemdo", ItemGrid.transform);
                editorObj.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_EXP_60x60", typeof (Sprite)) as Sprite;
                editorObj.transform.Find("name").gameObject.SetActive(true);
                editorObj.transform.Find("name").GetComponent<Text>().text = "经验";
            }
            // The item string is passed on only when non-empty, after the gold and exp tiles, so
            // those come first in the grid.
            if (data.rew_item != string.Empty)
            {
                InitScene(data.rew_item, true);
            }

        }
    }

}
