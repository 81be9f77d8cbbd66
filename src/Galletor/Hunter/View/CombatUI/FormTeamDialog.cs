/*
 * Shows the current team. Init reads the leader id and the member list from the team JSON, builds
 * one detail row per member under TMList and wires the two buttons. Leaving asks for confirmation,
 * then closes the dialog and sends Team.quit. Inviting sends Team.teamCall and shows a
 * confirmation message after the response arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/FormTeamView")]
    public class FormTeamDialog : DialogBase
    {
        public GameObject TMList;
        public Button InviteBtn;
        public Button ExitBtn;
        public Text TipsText;

        /// <summary>
        /// Read from the team JSON in Init and passed to every member row, so each row can tell
        /// whether it belongs to the leader.
        /// </summary>
        private int mTeamLeader;//队长的 id

        /// <summary>
        /// Init adds rows without removing existing ones, so calling it twice on the same dialog
        /// lists the members twice.
        /// </summary>
        public void Init(JsonData TeamInfo, string ExpInfo)
        {
            mTeamLeader = (int)TeamInfo["teamLeader"];
            TipsText.text = LanguageSystem.Instance.getReplaceTxt("fight", "team tips", ExpInfo);
            // "memberInfos" must deserialize to a UserVO array; each element becomes one row, in
            // order.
            UserVO[] data = TeamInfo["memberInfos"].GetType<UserVO[]>();
            for (int i = 0; i < data.Length; i++)
            {
                GameObject gameObject = CreateUi("GUI/CombatUI/FormTeamDetail", TMList);
                gameObject.GetComponent<TeamMemberDetail>().InitDetail(data[i], mTeamLeader);
            }
            // Clearing the listeners first stops repeated Init calls from stacking handlers, which
            // would otherwise send the request more than once per click.
            InviteBtn.onClick.RemoveAllListeners();
            ExitBtn.onClick.RemoveAllListeners();

            InviteBtn.onClick.AddListener(InviteMemberBtn);
            ExitBtn.onClick.AddListener(ExitTeamBtn);
        }

        void ExitTeamBtn()
        {
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("FormTeamDialog", "crtc"), LanguageSystem.Instance.getText("FormTeamDialog", "tcdw"), () =>
            {
                // The dialog closes before the quit request is sent, and the response callback
                // does nothing, so nothing in this view reacts to the result.
                close();
                HTTP.JsonAct("?act=Team.quit", null, delegate (GameResponse ret)
                {
                }, true, false);
            });
        }

        void InviteMemberBtn()
        {
            HTTP.JsonAct("?act=Team.teamCall", null, delegate (GameResponse ret)
            {
                // Closing and the success message happen only inside the response callback, so the
                // dialog stays open until the server answers.
                close();
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("FormTeamDialog", "yqfscg"));
            }, true, false);
        }

        /// <summary>
        /// After parenting, the child's local transform is reset and its sizeDelta is zeroed, so
        /// its size comes only from its anchors inside the parent.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefabObj = ResourcesUtil.Load(prefabPath);
            GameObject gameObject = UnityEngine.Object.Instantiate(prefabObj) as GameObject;
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform);
            }
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return gameObject;
        }

        /// <summary>
        /// Each child is detached before Destroy. Destroy only takes effect at the end of the
        /// frame, so without the detach childCount would never drop and the loop would never end.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }

        protected override void Awake()
        {
            // Set before base.Awake runs, so the flag is already in place during the base setup.
            isClickMaskClose = true;
            base.Awake();
            transform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("combatUI", "TeamTitle");
            string headPath = ResourceManager.GetPath(false,true,"Common/WenZi/zi-tuichuduiwu");
            CachedTransform.Find("BtnList/ExitBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button","zi-tuichuduiwu");
            headPath = ResourceManager.GetPath(false,true,"CombatUI/yaoqingduiyou");
            CachedTransform.Find("BtnList/InviteBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "yaoqingduiyou");
        }

        /// <summary>
        /// Creates the dialog through MonoView and shows it right away. The caller still has to
        /// call Init on req.View to fill it in.
        /// </summary>
        public CreateViewRequest<FormTeamDialog> Create()
        {
            CreateViewRequest<FormTeamDialog> req = MonoView.Create<FormTeamDialog>();
            req.View.Show();
            return req;
        }
    }
}
