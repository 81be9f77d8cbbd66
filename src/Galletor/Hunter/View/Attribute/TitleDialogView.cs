/*
 * Dialog that lists player titles, shows the chosen title's bonuses and how to get it, and equips
 * it. Init first requests the owned title ids from the server. Only after the response does it
 * build the grid, wire the equip button and disable it, so everything that reads _getTitles runs
 * later. The grid holds a leading "no title" entry and then every title from static data, sorted
 * by GetOrder. Equipping sends the chosen id, with 0 for none, to the server, passes it to the
 * Init callback and closes the dialog.
 */
using System;
using System.Linq;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/TitleDialog")]
    public class TitleDialogView : DialogBase
    {
        public GameObject TitleGrid;
        public Text AddAttriTitleText;
        public Text AddAttriText;
        public Text GetWayText;
        public Button EquipButton;

        /// <summary>
        /// Owned title ids from the server; null until the getTitles response arrives.
        /// </summary>
        int[] _getTitles;
        private TitleVo _currentChoose;
        private Action<int> _callback;
        public void Init(Action<int> callback)
        {
            _callback = callback;
            HTTP.JsonAct("?act=User.getTitles", null, (ret) => {
                _getTitles = ret.data["titleIds"].GetType<int[]>();
                SetAllTitleBtn();
                EquipButton.onClick.AddListener(EquipTitle);
                SetButton(false);
            });
        }

        /// <summary>
        /// Owned titles score 1 and others −1, so b−a places owned titles first: v1 owned and v2
        /// not gives −2. Within the same group, a higher precent comes first when either precent is
        /// nonzero. Otherwise owned titles go by MilitaryPower descending, and unowned ones
        /// ascending.
        /// </summary>
        private int GetOrder(TitleVo v1, TitleVo v2)
        {
            int a = _getTitles.Contains(v1.id) ? 1 : -1;
            int b = _getTitles.Contains(v2.id) ? 1 : -1;
            if (b - a == 0)
            {
                if (v2.precent != 0 || v1.precent != 0)
                {
                    return v2.precent - v1.precent;
                }
                else
                {
                    if (a == 1)
                    {
                        return v2.MilitaryPower - v1.MilitaryPower;
                    }
                    else
                    {
                        return v1.MilitaryPower - v2.MilitaryPower;
                    }
                }
            }
            else
            {
                return b - a;
            }
        }

        private void SetAllTitleBtn()
        {
            // The first entry has a null title and always counts as owned, so picking it enables
            // equipping "no title".
            GameObject titleTtem = DisplayUtils.CreateUiToParent("GUI/Attribute/TitleDetail", TitleGrid.transform);
            titleTtem.GetComponent<TitleDetail>().Init(null, true, clickTitle);
            var titles = StaticHttpData.Instance.GetAllTitleList();
            // The seventeenth title's precent is set to 10 before sorting, which moves it ahead of
            // titles in its group with a lower precent; the list must hold at least 17 titles.
            titles[16].precent = 10;
            titles.Sort(GetOrder);
            for (int i = 0; i < titles.Count; i++)
            {
                GameObject itemObj = DisplayUtils.CreateUiToParent("GUI/Attribute/TitleDetail", TitleGrid.transform);
                itemObj.GetComponent<TitleDetail>().Init(titles[i], _getTitles.Contains(titles[i].id), clickTitle);
            }
        }

        /// <summary>
        /// Switches the button's interactability together with its grey material and its label's
        /// grey state, so they always match.
        /// </summary>
        private void SetButton(bool canUse)
        {
            if (canUse)
            {
                this.EquipButton.interactable = true;
                this.EquipButton.GetComponent<Image>().material = null;
                this.EquipButton.transform.GetChild(0).GetComponent<MyText>().SetGrey(false); 
            }
            else
            {
                this.EquipButton.interactable = false;
                Material material = Resources.Load<Material>("Materials/Grey Material");
                this.EquipButton.GetComponent<Image>().material = material;
                this.EquipButton.transform.GetChild(0).GetComponent<MyText>().SetGrey(true);
            }
        }

        /// <summary>
        /// Owned titles and the null entry get green texts and an enabled button; unowned titles
        /// get grey bonus text, a red source text and a disabled button.
        /// </summary>
        public void clickTitle(TitleVo choose)
        {
            _currentChoose = choose;
            if (choose != null)
            {
                string content = GetIntro(choose);
                AddAttriText.text = content;
                GetWayText.text = choose.desc;
                if (_getTitles.Contains(choose.id))
                {
                    this.AddAttriTitleText.text = LanguageSystem.Instance.getText("TitleDialogView", "title");
                    this.AddAttriText.color = new Color(0.34f, 0.95f, 0.04f);
                    this.GetWayText.color = new Color(0.34f, 0.95f, 0.04f);
                    SetButton(true);
                }
                else
                {
                    this.AddAttriTitleText.text = LanguageSystem.Instance.getText("TitleDialogView", "title1");
                    this.AddAttriText.color = new Color(0.5f, 0.5f, 0.5f);
                    this.GetWayText.color = new Color(0.9f, 0.08f, 0.00f);
                    SetButton(false);
                }
            }
            else
            {
                this.AddAttriTitleText.text = LanguageSystem.Instance.getText("TitleDialogView", "title");
                this.AddAttriText.color = new Color(0.34f, 0.95f, 0.04f);
                this.GetWayText.color = new Color(0.34f, 0.95f, 0.04f);
                AddAttriText.text = string.Empty;
                GetWayText.text = string.Empty;
                SetButton(true);
            }
        }

        private void EquipTitle()
        {
            WWWForm form = new WWWForm();

            // Equipping the null entry sends titleId 0.
            if (_currentChoose == null)
            {
                form.AddField("titleId", 0);
            }
            else
            {
                form.AddField("titleId", _currentChoose.id);
            }
            HTTP.JsonAct("?act=User.changeTitle", form, (ret) => {
                if (_callback != null)
                {
                    if (_currentChoose != null)
                    {
                        _callback(_currentChoose.id);
                    }
                    else
                    {
                        _callback(0);
                    }
                }
                // The dialog closes after every server response, whether or not a callback was
                // given.
                close();
            });
        }

        /// <summary>
        /// Joins one localized line for each positive stat in a fixed order; a title with no
        /// positive stats gives an empty string.
        /// </summary>
        private string GetIntro(TitleVo title)
        {
            string title_xsj = string.Empty;

            if (title.hp > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "hp", title.hp);
            }

            if (title.mp > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "mp", title.mp);
            }

            if (title.attack > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "attack", title.attack);
            }

            if (title.armor > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "armor", title.armor);
            }

            if (title.hit > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "hit", title.hit);
            }

            if (title.dodge > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "dodge", title.dodge);
            }

            if (title.crit > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "crit", title.crit);
            }

            if (title.uncrit > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "uncrit", title.uncrit);
            }

            if (title.precent > 0)
            {
                title_xsj += LanguageSystem.Instance.getReplaceTxt("TitleDialogView", "precent", title.precent);
            }

            return title_xsj;
        }

        /// <summary>
        /// Fills the static labels by child path, so renaming or moving those prefab children makes
        /// Find return null here.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            CachedTransform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "titleDlg");
            CachedTransform.Find("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");
            CachedTransform.Find("TitleInfo/AddAttriTitleText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "AddAttriTitle");
            CachedTransform.Find("TitleInfo/GetWayTitleText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "GetWayTitle");
            CachedTransform.Find("EquipBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-peidai");
            CachedTransform.Find("BottomBtn/UnequipBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-xiexia");
        }
    }
}
