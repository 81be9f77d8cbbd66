/*
 * Fills one row of a society list with a society's name, level, member count and battle value, and
 * chooses which of three join controls the row shows. SetButton checks the player's level, then
 * the society's needApply flag, then its isApply flag. ApplySociety confirms and posts sociatyId,
 * then marks the row as applied and redraws it. AddSociety posts to the same action and then asks
 * the controller to fetch society info.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Society
{
    public class SocietyListDetail : MonoBehaviour {
        public Text SocietyName;
        public Text SocietyLv;
        public Text SocietyMember;
        public Text needApplyText;
        public Text LevelLimitText;
        public Button ApplyBtn;
        public Button AddBtn;
        public GameObject hasApplyBtn;
        public ImgStrView ISV_Battle;
        /// <summary>
        /// The click handlers read the name and id from this, and ApplySociety updates isApply on
        /// it after a successful apply.
        /// </summary>
        private SocietyVO SocietyInfo;
        public void InitSociety(SocietyVO _info)
        {
            SocietyInfo = _info;
            SocietyName.text = string.Format("[{0}]", SocietyInfo.name);
            SocietyLv.text = string.Format("{0}级", SocietyInfo.level);
            SocietyMember.text = SocietyInfo.memberNum+"/100";
            ISV_Battle.SetValue(SocietyInfo.fightVal, false, ImgStrView.PivotType.Left);
            SetButton();
        }

        private void SetButton()
        {
            // Below level 30 the apply button stays visible but grayed and non-interactable, and
            // the method returns before any listener is attached.
            if (UserModel.Instance.Level < 30)
            {
                ApplyBtn.gameObject.SetActive(true);
                hasApplyBtn.gameObject.SetActive(false);
                AddBtn.gameObject.SetActive(false);
                LevelLimitText.color=new Color(0.89f,0.08f,0.0f);

                Material grayMat = Resources.Load<Material>("Materials/Grey Material");
                ApplyBtn.GetComponent<Image>().material = grayMat;
                ApplyBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                ApplyBtn.interactable=false;
                return;
            }
            // needApply 0 shows the direct join button, while needApply 1 changes only the text
            // and leaves the three controls as they were.
            if (SocietyInfo.needApply == 0)
            {
                ApplyBtn.gameObject.SetActive(false);
                hasApplyBtn.gameObject.SetActive(false);
                AddBtn.gameObject.SetActive(true);
                needApplyText.text = LanguageSystem.Instance.getText("SocietyListDetail", "not_needApply");
            }
            else if (SocietyInfo.needApply == 1)
            {
                needApplyText.text = LanguageSystem.Instance.getText("SocietyListDetail", "needApply");
            }
            // An existing application overrides the needApply choice: only the already-applied
            // marker is shown, and the method returns before the listeners are wired.
            if (SocietyInfo.isApply == 1)
            {
                ApplyBtn.gameObject.SetActive(false);
                hasApplyBtn.gameObject.SetActive(true);
                AddBtn.gameObject.SetActive(false);
                return;
            }
            // Both buttons get listeners even though only one is visible, and clearing first keeps
            // a repeated SetButton call from adding duplicates.
            ApplyBtn.onClick.RemoveAllListeners();
            ApplyBtn.onClick.AddListener(ApplySociety);

            AddBtn.onClick.RemoveAllListeners();
            AddBtn.onClick.AddListener(AddSociety);
        }

        private void ApplySociety()
        {
            string txt = LanguageSystem.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm", SocietyInfo.name);
            DialogSystem.Instance.ShowAffirmDialog(txt, LanguageSystem.Instance.getText("SocietyListDetail", "apply_society"), () =>
            {
                WWWForm form = new WWWForm();
                form.AddField("sociatyId", SocietyInfo.sociatyId.ToString());
                HTTP.JsonAct("?act=Sociaty.apply", form, (GameResponse ret) => {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyListDetail", "apply_success"), null, null);
                    // Setting isApply to 1 and calling SetButton again switches this row to the
                    // already-applied marker without reloading the list.
                    SocietyInfo.isApply = 1;
                    SetButton();
                });
            });
        }

        private void AddSociety()
        {
            string txt = LanguageSystem.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm2", SocietyInfo.name);
            DialogSystem.Instance.ShowAffirmDialog(txt, LanguageSystem.Instance.getText("SocietyListDetail", "join_society"), () =>
            {
                WWWForm form = new WWWForm();
                form.AddField("sociatyId", SocietyInfo.sociatyId.ToString());
                // This posts to the same action and field as ApplySociety; only the follow-up
                // differs, a full society info fetch instead of a local button update.
                HTTP.JsonAct("?act=Sociaty.apply", form, (GameResponse ret) => {
                    SocietyController.Instance.GetSocietyInfo();
                });
            });
        }
        private void Awake()
        {
            transform.Find("ConditionLv").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyListDetail", "conditionLv");
            transform.Find("AddBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_jiaru");
            transform.Find("ApplyBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "shengqing");
            transform.Find("HasApplyBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi_yishengqing");
            // The already-applied marker is a plain GameObject with no listener in this class, so
            // its label is grayed once here.
            transform.Find("HasApplyBtn/Image").GetComponent<MyText>().SetGrey(true);
        }
    }
}
