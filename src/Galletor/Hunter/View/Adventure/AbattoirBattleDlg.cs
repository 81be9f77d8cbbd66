/*
 * Shows both sides of a matched fight for two seconds, then hands control back to the caller. Init
 * builds one member card per unit and fills it through SetUnit. It sets the title from the match
 * type. It then schedules a delayed step that runs the caller's callback and closes the dialog, in
 * that order.
 */
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirBattleDlg")]
    public class AbattoirBattleDlg : DialogBase
    {
        public GameObject TopGrid;
        public GameObject BottomGrid;

        /// <summary>
        /// Units flagged IsGodHead get no card. A unit with camp 1 goes under TopGrid, and every
        /// other camp value goes under BottomGrid. callback is invoked without a null check, so
        /// callers must pass a non-null action.
        /// </summary>
        public void Init(UnitInfo[] UnitData, AbattoirMatchDialog.MathDlgType type, System.Action callback)
        {
            for (int i = 0; i < UnitData.Length; i++)
            {
                if (UnitData[i].IsGodHead) continue;
                GameObject parent = UnitData[i].camp == 1 ? TopGrid : BottomGrid;
                GameObject memberInfoGO = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirMemberDetail", parent.transform);
                SetUnit(memberInfoGO, UnitData[i]);
            }

            // Only the two listed match types set a title; any other value leaves the prefab's
            // title text in place.
            switch (type)
            {
                case AbattoirMatchDialog.MathDlgType.Abattoir:
                    transform.Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "title");
                    break;
                case AbattoirMatchDialog.MathDlgType.ManorFight:
                    transform.Find("Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "ManorName");
                    break;
            }


            // The callback runs before close() inside the same delayed action, so the caller's
            // continuation fires while this dialog still exists.
            M6Main.Instance.DelayExecute(2f, () =>
            {
                callback.Invoke();
                close();
            });
        }
        /// <summary>
        /// Fills one member card from a UnitInfo: the head icon, the society label, the name, the
        /// VIP number and the level.
        /// </summary>
        private void SetUnit(GameObject GO, UnitInfo data)
        {
            string iconPath;
            // sex 1, 2 and 3 pick their own icon; any other value, such as 0, falls back to the
            // same icon as 1.
            switch (data.sex)
            {
                case 1:
                    iconPath = "icon/man_74";
                    break;
                case 2:
                    iconPath = "icon/woman_74";
                    break;
                case 3:
                    iconPath = "icon/barbarian_74";
                    break;
                default:
                    iconPath = "icon/man_74";
                    break;
            }
            GO.transform.Find("HeadIcon/Head").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite(iconPath);
            // A null or empty society name shows the localized "zwgh" text; otherwise the name is
            // wrapped in brackets, so "Wolves" becomes "[Wolves]".
            GO.transform.Find("SocietyText").GetComponent<Text>().text = (string.IsNullOrEmpty(data.sociatyName)) ? Singleton<LanguageSystem>.Instance.getText("AbattoirBattleDlg", "zwgh") : string.Format("[{0}]", data.sociatyName);
            GO.transform.Find("NameText").GetComponent<Text>().text = data.name;
            GO.transform.Find("Vip/Num").GetComponent<ImgStrView>().SetValue(data.viplv, false, ImgStrView.PivotType.Left);
            GO.transform.Find("LevelText").GetComponent<Text>().text = string.Format("{0}级", data.lv);
        }

        protected override void Awake()
        {

        }
    }
}
