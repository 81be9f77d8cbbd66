/*
 * Shows the rewards for offline fighting. Init asks the server for the offline result and builds a
 * text from the elapsed hours and minutes, the name of the last stage, the fight count,
 * experience, gold and the number of items dropped per quality above white. Either button sends
 * Fight.offLineAward, with isDiamond 1 for the double button and 0 for close. It then applies any
 * package change, closes the dialog and leads into the gift-package dialogs.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Util;


namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/offLineFightDialog")]
    public class offLineFightDialog : DialogBase
    {
        /// <summary>
        /// 白 绿 蓝 紫 金 红
        /// </summary>
        public enum EQua
        {
            White = 0,
            Green,
            Blue,
            Purple,
            Orange,
            Red
        }

        public Text TopText;
        public Text ShowText;
        public Button DoubleBtn;
        public Button CloseBtn;
        public static Dictionary<EQua, string> ColorDic = new Dictionary<EQua, string>();
        public void Init()
        {
            HTTP.JsonAct("?act=Fight.offLineFight", null, (GameResponse ret) =>
            {
                // "time" is in seconds. Days are folded into hours: for example, 93,784 seconds is
                // 1 day 2 h 3 min 4 s, which gives d = 26 and 3 minutes, and the leftover seconds
                // are dropped.
                int time = (int)ret.data["award"]["time"];
                TimeSpan t = new TimeSpan(0, 0, 0, time);
                int d = t.Days * 24 + t.Hours;
                string timeStr = string.Format(LanguageSystem.Instance.getText("offLineFightDialog", "xsfz"), d, t.Minutes);

                int levelId = (int)ret.data["last_fight_npcCopy"];
                // The stage is looked up by the id of the last fought copy, and its name goes into
                // the text.
                SenceVO sence = StaticHttpData.Instance.GetSence(levelId);

                string txt = LanguageSystem.Instance.getReplaceTxt("fight", "offLineFight", timeStr, sence.name, ret.data["award"]["fightNum"],
                    ret.data["award"]["exp"], ret.data["award"]["gold"]);
                int[] itNum = GetItemNum(ret.data["award"]["items"]);
                string[] ss = new string[6] { "white", "green", "blue", "purple", "orange", "red" };
                // Starting at 1 skips white items, so only green and higher are listed. ss has 6
                // entries, so the loop needs QualityColor to hold no more than 6.
                for (int i = 1; i < Galletor.Hunter.Controller.Attribute.GodHeadController.QualityColor.Length; i++)
                {
                    txt += LanguageSystem.Instance.getText("fight", "drop item") + string.Format("<color={0}>", Galletor.Hunter.Controller.Attribute.GodHeadController.qualityColor[i])
                    + LanguageSystem.Instance.getText("common", ss[i]) 
                    + LanguageSystem.Instance.getText("common", "item") + "x " + itNum[i] + "</color>\n";
                
                }

                // The text is written only if ShowText is still assigned when the response
                // arrives.
                if (ShowText != null)
                {
                    ShowText.text = txt;
                }
            }, true, false);
            // Listeners are added without removing earlier ones, so each further call to Init adds
            // another pair of handlers.
            DoubleBtn.onClick.AddListener(delegate ()
            {
                BtnClick(true);
            });
            CloseBtn.onClick.AddListener(delegate ()
            {
                BtnClick(false);
            });
        }

        /// <summary>
        /// Counts dropped items per quality by looking up each itemId in the static item data. For
        /// example, two blue items and one purple give [0,0,2,1,0,0]. Every quality must be between
        /// 0 and 5 to fit the array.
        /// </summary>
        int[] GetItemNum(JsonData itemData)
        {
            int[] num = new int[6];
            // A missing items node gives all-zero counts, so every quality line shows "x 0".
            if (itemData == null)
            {
                return num;
            }

            System.Collections.Generic.List<JsonData> info = itemData.asList();
            foreach(JsonData d in info)
            {
                ItemVO item = StaticHttpData.Instance.GetItem((int)d["itemId"]);
                num[item.quality]++;
            }

            return num;
        }

        /// <summary>
        /// The dialog closes only after the server answers. A package change is applied only when
        /// the response includes one.
        /// </summary>
        void BtnClick(bool isDiamond)
        {
            WWWForm form = new WWWForm();
            form.AddField("isDiamond", (isDiamond ? 1 : 0));
            HTTP.JsonAct("?act=Fight.offLineAward", form, (GameResponse ret) =>
            {
                if (ret.data.Contains("packageChange"))
                {
                    PackageChangeVO pChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(pChange);
                }
                close();
                // Every branch ends with ShowGiftPackage. The quick-gift dialog and the
                // first-recharge dialog are only placed in front of it when their conditions hold.
                if (HUDController.Instance.showGiftIcon)
                {
                    DialogSystem.Instance.QuickGiftDialog(() =>
                    {
                        // The first-recharge dialog is skipped when FirstGiftStatue is 1 or when
                        // ActivitySwitch reports the examine state.
                        if(HUDController.Instance.FirstGiftStatue != 1 && !ActivitySwitch.Instance.IsExamineState())
                        {
                            DialogSystem.Instance.ShowFirstRechargeDialog(() =>
                            {
                                GiftPackageModel.Instance.ShowGiftPackage();
                            });
                        }
                        else
                        {
                            GiftPackageModel.Instance.ShowGiftPackage();
                        }
                    });
                }
                else
                {
                    GiftPackageModel.Instance.ShowGiftPackage();
                }
            }, true, false);
        }


        protected override void Awake()
        {
            base.Awake();
            transform.Find("WeaponTips/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "offlineTitle");
            CachedTransform.Find("WeaponTips/BottomBtn/DoubleBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "shuangbeijiangli");
            CachedTransform.Find("WeaponTips/BottomBtn/CloseBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-queren-blue");

        }


        /// <summary>
        /// Creates and shows the dialog; Init still has to be called to send the request and wire
        /// the buttons.
        /// </summary>
        public CreateViewRequest<offLineFightDialog> Create()
        {
            CreateViewRequest<offLineFightDialog> req = MonoView.Create<offLineFightDialog>();
            req.View.Show();
            return req;
        }
    }
}
