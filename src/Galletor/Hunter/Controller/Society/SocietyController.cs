using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Society;

namespace Galletor.Hunter.Controller.Society
{
    /// <summary>
    /// 公会Controller. Without a guild the page offers the guild list, creating one and searching;
    /// with one it shows its info, members, dungeon, shop and manor.
    /// </summary>
    public class SocietyController : BasicSceneController<SocietyView>
    {
        private static readonly SocietyController mInstance = new SocietyController();

        public static SocietyController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 工会指引: set while the guild guide has not been shown to the player.
        /// </summary>
        public bool sociaty_guide;

        /// <summary>
        /// The player's guild; null when the player has none or it is not loaded yet.
        /// </summary>
        private SocietyVO _info;

        /// <summary>
        /// Opens the guild page on the player's state: their guild when they have one, the guild
        /// choices otherwise.
        /// </summary>
        public void Init()
        {
            Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            if (Singleton<UserModel>.Instance.SocietyId == 0)
            {
                _info = null;
                ShowNoSociety();
            }
            else
            {
                GetSocietyInfo();
            }
        }

        /// <summary>
        /// Fetches the player's guild; with none (e.g. an application not accepted yet) the guild
        /// choices show.
        /// </summary>
        public void GetSocietyInfo()
        {
            HTTP.JsonAct("?act=Sociaty.main", null, (ret) =>
            {
                JsonData info = ret.data["sociatyInfo"];
                if (info == null || !info.IsObject)
                {
                    _info = null;
                    ShowNoSociety();
                    return;
                }
                _info = info.GetType<SocietyVO>();
                ShowSociety();
            });
        }

        /// <summary>
        /// After a level up the guild is read again.
        /// </summary>
        public void RefreshSocietyInfo()
        {
            GetSocietyInfo();
        }

        public int GetSocietyLv()
        {
            return _info == null ? 0 : _info.level;
        }

        /// <summary>
        /// needApply as the server now has it: 1 when joining needs approval.
        /// </summary>
        public void SetApplyOpen(int apply)
        {
            if (_info == null)
            {
                return;
            }
            _info.needApply = apply;
            View.SocietyInfoPanel.SetApplyOpen(apply);
        }

        /// <summary>
        /// Joining a guild from its link in the chat, after the player confirms.
        /// </summary>
        public void ApplySocietyInChat(long sociatyId, string sociatyName)
        {
            if (Singleton<UserModel>.Instance.SocietyId != 0)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "has_society"));
                return;
            }
            string txt = Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyListDetail", "apply_confirm2", sociatyName);
            DialogSystem.Instance.ShowAffirmDialog(txt, Singleton<LanguageSystem>.Instance.getText("SocietyListDetail", "join_society"), () =>
            {
                WWWForm form = new WWWForm();
                form.AddField("sociatyId", sociatyId.ToString());
                HTTP.JsonAct("?act=Sociaty.apply", form, (ret) => { Init(); });
            });
        }

        /// <summary>
        /// Keeps the shop page's contribution in step with the user data.
        /// </summary>
        public void SetWelfareContri()
        {
            if (IsViewAlive)
            {
                View.Wel_ContributeText.text = Singleton<UserModel>.Instance.contribution.ToString();
            }
        }

        /// <summary>
        /// The dungeon after a fight there, from the fight's reply.
        /// </summary>
        public void RefreshSocietySence(JsonData data)
        {
            if (_info != null)
            {
                View.SocietySencePanel.InitWithJson(_info, data);
            }
        }

        protected override void OnBind(SocietyView view)
        {
            base.OnBind(view);
            view.Btn_SocietyList.onClick.AddListener(() => DialogSystem.Instance.ShowSocietyListDlg());
            view.Btn_CreateSociety.onClick.AddListener(() => ShowPanel(View.CreateSocietyPanel));
            view.Btn_SearchSociety.onClick.AddListener(() => ShowPanel(View.SearchSocietyPanel));
            view.Create_CreateSocietyBtn.onClick.AddListener(CreateSociety);
            view.Btn_Search.onClick.AddListener(SearchSociety);

            view.Btn_Info.onClick.AddListener(() =>
            {
                ShowPanel(View.SocietyInfoPanel.gameObject);
                View.SocietyInfoPanel.InitPostView(_info);
            });
            view.Btn_Manage.onClick.AddListener(ShowMembers);
            view.Btn_Dup.onClick.AddListener(() =>
            {
                ShowPanel(View.SocietySencePanel.gameObject);
                View.SocietySencePanel.InitSence(_info);
            });
            // The guild's shop is the contribution shop.
            view.Btn_Welfare.onClick.AddListener(() => ShopController.Instance.InitShop(ShopController.ShopType.Contribute));
            view.Btn_Manor.onClick.AddListener(() =>
            {
                ShowPanel(View.SocietyManorPanel.gameObject);
                View.SocietyManorPanel.Init();
            });
        }

        private void ShowNoSociety()
        {
            View.transform.Find("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(true);
            View.transform.Find("SocietyBtns/HasSocietyBtns").gameObject.SetActive(false);
            ShowPanel(View.CreateSocietyPanel);
            View.OnRefreshOfSeverData();
        }

        private void ShowSociety()
        {
            View.transform.Find("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(false);
            View.transform.Find("SocietyBtns/HasSocietyBtns").gameObject.SetActive(true);
            ShowPanel(View.SocietyInfoPanel.gameObject);
            // InitPostView tells the view the server data is in.
            View.SocietyInfoPanel.InitPostView(_info);
        }

        /// <summary>
        /// Only one content panel shows at a time.
        /// </summary>
        private void ShowPanel(GameObject panel)
        {
            GameObject[] panels =
            {
                View.CreateSocietyPanel,
                View.SocietyListPanel,
                View.SearchSocietyPanel,
                View.SocietyMemberPanel.gameObject,
                View.SocietyInfoPanel.gameObject,
                View.WelfarePanel,
                View.SocietySencePanel.gameObject,
                View.SocietyManorPanel.gameObject,
            };
            foreach (GameObject go in panels)
            {
                go.SetActive(go == panel);
            }
        }

        private void ShowMembers()
        {
            HTTP.JsonAct("?act=Sociaty.getMemberList", null, (ret) =>
            {
                ShowPanel(View.SocietyMemberPanel.gameObject);
                View.SocietyMemberPanel.Init(_info, ret.data["list"].GetType<UserVO[]>());
                View.OnRefreshOfSeverData();
            });
        }

        /// <summary>
        /// 创建公会 with the name typed in; the new guild opens once the server made it.
        /// </summary>
        private void CreateSociety()
        {
            string name = View.Create_Input.text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("name", name);
            HTTP.JsonAct("?act=Sociaty.create", form, (ret) => { GetSocietyInfo(); });
        }

        /// <summary>
        /// 查找公会 by name; each guild found gets a row to apply from.
        /// </summary>
        private void SearchSociety()
        {
            string name = View.SearchInput.text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("name", name);
            HTTP.JsonAct("?act=Sociaty.search", form, (ret) =>
            {
                Transform grid = View.SearchGridList.transform;
                DisplayUtils.DestoryAllChildren(grid);
                foreach (SocietyVO society in ret.data["list"].GetType<SocietyVO[]>())
                {
                    GameObject row = DisplayUtils.CreateUiToParent("GUI/Society/SocietyListDetail", grid);
                    row.GetComponent<SocietyListDetail>().InitSociety(society);
                }
                View.OnRefreshOfSeverData();
            });
        }
    }
}
