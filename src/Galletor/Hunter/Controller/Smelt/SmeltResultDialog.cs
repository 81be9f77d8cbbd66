/*
 * Shows smelting and reward results as a sequence of floating labels. InitItem or Init appends the
 * reward items to the GetItem queue and shows one summary label. ShowList then fades a given label
 * away and advances the queue by one entry through CreatItemList, which shows the item at index
 * Num and increments it. GetItem and Num are shared by these calls and are cleared together once
 * the queue runs out or hits its cap. When Brocast is true, each item also gets an icon that flies
 * off through TopMsgController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Smelt
{
	public partial class SmeltResultDialog : MonoBehaviour
	{
        /// <summary>
        /// Index of the next queued item to show; it is reset to 0 whenever the queue is cleared.
        /// </summary>
        int Num = 0;
        List<PackageInfoVO> GetItem = new List<PackageInfoVO>();
        /// <summary>
        /// Decides whether each item also spawns a flying icon. InitItem sets it on each call, but
        /// Init leaves it alone, so Init reuses whatever value was set last.
        /// </summary>
        bool Brocast = true;
        /// <summary>
        /// Label colour for each item quality, indexed directly by ItemVO.quality, so only
        /// qualities 0 to 5 are valid.
        /// </summary>
        static Color[] ItemQuality = 
        {
            new Color(1, 1, 1),
            Color.green,
            Color.blue,
            new Color(1f, 0f, 1f),
            new Color(1, 0.5f, 0),
            new Color(1, 0, 0),
        };

        public void InitItem(long gold, long diamond, long exp, PackageInfoVO[] items, bool brocast = true)
        {
            Brocast = brocast;
            // Items are appended rather than replaced, so they add to anything still queued from
            // an earlier call.
            if (items != null && items.Length > 0)
            {
                foreach (var item in items)
                {
                    GetItem.Add(item);
                }
            }
            string text = string.Empty;
            if (gold != 0)
            {
                text += string.Format(Singleton<LanguageSystem>.Instance.getText("common", "getgold"), gold);
            }
            // Only the gold line has no leading line break. With gold 0 and diamond 50, the text
            // starts with an empty line.
            if (diamond != 0)
            {
                text += "\n" + string.Format(Singleton<LanguageSystem>.Instance.getText("common", "getdiamond"), diamond);
            }
            if (exp != 0)
            {
                text += "\n" + string.Format(Singleton<LanguageSystem>.Instance.getText("common", "getexp"), exp);
            }
            CreateLabel(text, new Color(1, 0.5f, 0));
        }

        public void Init(int add_smelt, PackageInfoVO[] item)
        {
            if (item != null && item.Length > 0)
            {
                foreach(var items in item)
                {
                    GetItem.Add(items);
                }
            }
            CreateLabel(Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "hdlrlz") + add_smelt, new Color(1, 0.5f, 0));
        }

        private void ShowList(Text PreText)
        {
            // The label stays for 3 seconds, fades over 0.2 seconds and is then destroyed. The
            // next item is shown at once, without waiting for the fade.
            PreText.DOFade(0, 0.2f).SetDelay(3).OnComplete(() => {
                Destroy(PreText.gameObject);
            });
            CreatItemList();
        }

        private void CreatItemList()
        {
            // End of the queue. Clearing here lets a later InitItem or Init start again from index
            // 0.
            if (Num >= GetItem.Count)
            {
                GetItem.Clear();
                Num = 0;
                return;
            }
            if (!Brocast)
            {
                // With broadcasting off, at most seven items (Num 0 to 6) are shown. After that it
                // clears the queue, resets Num and returns.
                if (Num > 6)
                {
                    Debug.Log("为什么还不结束呢为什么还不结束呢");
                    GetItem.Clear();
                    Num = 0;
                    return;
                }
                CreateLabel(string.Format(Singleton<LanguageSystem>.Instance.getText("common", "getitems"), GetItem[Num].ItemVO.name, GetItem[Num].num), ItemQuality[GetItem[Num].ItemVO.quality]);
            }
            else
            {
                CreateLabel(string.Format(Singleton<LanguageSystem>.Instance.getText("common", "getitems"), GetItem[Num].ItemVO.name, GetItem[Num].num), ItemQuality[GetItem[Num].ItemVO.quality]);
                CreateItem(GetItem[Num]);
            }
            Num++;
        }

        private void CreateItem(PackageInfoVO info)
        {
            GameObject object1 = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", TopMsgController.Instance.container);
            object1.GetComponent<ItemIconView>().Init(info);
            // Icons alternate sides and spread out as Num grows: Num 0 gives x 0, Num 1 gives 30,
            // Num 2 gives -60 and Num 3 gives 90.
            int dir = Num % 2 == 0 ? -1 : 1;
            object1.transform.localPosition = new Vector3(dir * Num * 30, 0f, 0f);
            object1.transform.localScale = Vector3.one;
            TopMsgController.Instance.ShowItemMove(object1, new Vector3(60, -400, 0), 0.3F, 0.2F);
        }
    }
}
