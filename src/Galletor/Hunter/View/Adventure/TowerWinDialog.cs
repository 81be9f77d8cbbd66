/*
 * Shows a win result in one of two layouts. The tower layout has floor, boss, damage and item
 * awards. The endless layout has boss, plus exp and gold for the stage along with running totals.
 * Each static Create builds the prefab view through MonoView and fills it with the matching
 * SetData. The endless Create first closes a TowerWinDialog that is already current, so results do
 * not stack.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using System;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Controller.Adventure;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/TowerWinDialog")]
    public class TowerWinDialog : DialogBase
    {
        public Text Txt_Title;
        public Text Txt_Name;
        public Image Img_Monster;
        public Button Btn_Close;
        public Text Txt_Damage;
        public Transform Tf_AwardList;
        public Text Txt_Endless;
        public GameObject GO_Tower;
        public GameObject GO_Endless;
        protected override void Awake()
        {
            CachedTransform.Find("Txt_Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Tower win");
            CachedTransform.Find("Tower/Txt_Award").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "GetAward");
            CachedTransform.Find("Tower/Txt_Send").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "AwardTips");
            CachedTransform.Find("Btn_Close/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-guanbi-red");
        }
        protected override void OnStart()
        {
            // The base start runs before the close listener is added.
            base.OnStart();
            Btn_Close.onClick.AddListener(close);
        }

        public static TowerWinDialog Create(TowerConfig config, TowerFightVO tfv)
        {
            MonoView.CreateViewRequest<TowerWinDialog> createViewRequest = MonoView.Create<TowerWinDialog>();
            TowerWinDialog view = createViewRequest.View;
            view.SetData(config, tfv);
            return view;
        }
        public void SetData(TowerConfig config, TowerFightVO tfv)
        {
            // Both layout groups are toggled on every call because one prefab serves both modes.
            GO_Tower.SetActive(true);
            GO_Endless.SetActive(false);
            NpcVO npc = StaticHttpData.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "dg"), config.id, npc.name);
            Img_Monster.sprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + npc.icon);
            Txt_Damage.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "bcms"), "#4FDD09", tfv.damage);
            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            // Same "id_count" or "id_count_level" format as the tower view; a blank entry ends the
            // loop.
            string[] items = config.item.Split(';');
            foreach (string itemStr in items)
            {
                if (itemStr.Trim().Length == 0) break;
                string[] t = itemStr.Split('_');
                int itemID = int.Parse(t[0]);
                int itemNum = int.Parse(t[1]);
                int itemLv = t.Length == 3 ? int.Parse(t[2]) : 0;
                AwardItem aw = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                aw.SetData(itemID, itemNum, itemLv, false);
            }
        }

        public static TowerWinDialog Create(EndlessConfig config)
        {
            // Only a dialog of this same type is closed; any other current dialog stays open.
            if (DialogSystem.Instance.CurDialog is TowerWinDialog)
            {
                DialogSystem.Instance.CurDialog.close();
            }
            MonoView.CreateViewRequest<TowerWinDialog> createViewRequest = MonoView.Create<TowerWinDialog>();
            TowerWinDialog view = createViewRequest.View;
            view.SetData(config);
            return view;
        }
        public void SetData(EndlessConfig config)
        {
            // A null config leaves the dialog untouched, with both groups as the prefab has them.
            if (config != null)
            {
                GO_Tower.SetActive(false);
                GO_Endless.SetActive(true);

                NpcVO npc = StaticHttpData.Instance.GetNpc(config.npc_id);
                Txt_Name.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "hswjtz"));
                Img_Monster.sprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + npc.icon);
                // Totals add every endless stage from this id down to 1, so id 3 sums stages 3, 2
                // and 1, and each of those ids must resolve to a config. Exp is summed in a long.
                int curId = config.id;
                long totalExp = 0;
                int totalGold = 0;
                while (curId > 0)
                {
                    EndlessConfig temp = StaticHttpData.Instance.GetEndless(curId);
                     totalExp+= temp.exp;
                     totalGold += temp.gold;
                    curId--;
                }
         
                // The exp line replaces the text and the gold line is appended; each shows this
                // stage's amount, then the total.
                Txt_Endless.text = string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "hdjy"), "#4FDD09",config.exp,totalExp);
                Txt_Endless.text += string.Format(LanguageSystem.Instance.getText("TowerWinDialog", "hdjq"), "#4FDD09", config.gold, totalGold);
            }

        }
    }
}
