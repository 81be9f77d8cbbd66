/*
 * Runs a Unity panel with three views that switch in place: the scene list, the teams for a chosen
 * scene, and the members of a joined team. Model requests answer through callbacks into SetData,
 * ShowTeams or ShowMembers. Each of these rebuilds its list from a prefab and then calls ShowChild
 * to switch the view. _curSid holds the selected scene id and is shared by the titles, team
 * creation, joining, fighting and the battle-end dialog. Button listeners are added in Start, and
 * the member-change handler is attached only while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.CombatUI;



namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    public class SenceCopyView : MonoBehaviour
    {
        /// <summary>
        /// Set once when the class initializes and shared by every instance of this view.
        /// </summary>
        private static readonly SenceCopyModel _model = Singleton<SenceCopyModel>.Instance;

        /// <summary>
        /// Indexed by ShowChild: 0 is the scene list, 1 the team list and 2 the member list, so the
        /// order set in the inspector must match.
        /// </summary>
        public UnityEngine.GameObject[] ContentChildren;

        /// <summary>
        /// Zero means no scene is selected yet; OnCreateTeamClick and OnBattleEnd do nothing while
        /// it is zero.
        /// </summary>
        private int _curSid = 0;

        /// <summary>
        /// Diamond cost shown in the mop-up confirmation text, refreshed on every SetData.
        /// </summary>
        private int mopUpDiamond;

        //副本
        public Transform TF_List;

        public Button Btn_MopUp;

        //队伍
        public Text Txt_TeamTitle;
        public Transform TF_TeamList;
        public Button Btn_CreateTeam;


        //队员
        public Text Txt_MemberTitle;
        public Transform Tf_MemberList;
        public Button Btn_Invite;
        public Button Btn_Fight;
        public Button Btn_Quit;

        /// <summary>
        /// Only fills the button captions from the language table; the click handlers are attached
        /// later, in Start.
        /// </summary>
        void Awake()
        {
            var tf=transform;
            //创建队伍按钮初始化
            var butText = tf.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<MyText>();
            butText.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chuangjianduiwu");

            //邀请队友
            var butText1 = tf.Find("Content/Member/Btn_Invite/Text").GetComponent<MyText>();
            butText1.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-zhaohuanduiyou");

            //开始挑战
            var butText2 = tf.Find("Content/Member/Btn_Fight/Text").GetComponent<MyText>();
            butText2.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-kaishitiaozhan");

            //一键扫荡
            var butText5 = tf.Find("Content/Sence/Btn_MopUp/Text").GetComponent<MyText>();
            butText5.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-yijiansaodang");

            //退出队伍按钮
            var butText4 = tf.Find("Content/Member/Btn_Quit/Text").GetComponent<MyText>();
            butText4.text = Singleton<LanguageSystem>.Instance.getText("button", "zi-tuichuduiwu");


        }

        // Use this for initialization
        public void Start()
        {
            Btn_CreateTeam.onClick.AddListener(OnCreateTeamClick);
            Btn_Fight.onClick.AddListener(OnFightClick);
            Btn_Invite.onClick.AddListener(OnInviteClick);
            Btn_Quit.onClick.AddListener(OnQuitClick);
            Btn_MopUp.onClick.AddListener(SenceMopUp);
        }

        /// <summary>
        /// A zero sid means the player is in no team, so the scene list is shown; otherwise the
        /// server gave a team and its members are shown. The battle-end callback is registered
        /// again on every call.
        /// </summary>
        public void SetData(SenceCopyVO senceVO)
        {
            if(senceVO.sid == 0)
            {
                ShowSences(senceVO.list);
            }
            else
            {
                ShowMembers(senceVO.sid, senceVO.memberList);
            }

            mopUpDiamond = senceVO.mopupDiamond;

            _model.SetCallback(OnBattleEnd);
        }



        /// <summary>
        /// Activates exactly the child at index and deactivates the others; an index outside the
        /// array hides all of them.
        /// </summary>
        private void ShowChild(int index)
        {
            for (int i = 0; i < ContentChildren.Length; i++)
            {
                ContentChildren[i].SetActive(i == index);
            }
        }

        /// <summary>
        /// Old items are destroyed first so that repeated calls do not stack entries.
        /// </summary>
        public void ShowSences(SenceCopyItemVO[] senceVOs)
        {
            DisplayUtils.DestoryAllChildren(TF_List);

            foreach (SenceCopyItemVO vo in senceVOs)
            {
                // Entries whose config type is not 1 are skipped and get no item.
                if(vo.Config.type != 1)continue;

                GameObject newItem = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceItem", TF_List);
                SenceCopyItem itemScript = newItem.GetComponent<SenceCopyItem>();
                itemScript.SetData(vo);

                // Scenes above the player's level are still listed but get no ButtonExt, so they
                // cannot be clicked. For example, limit_level 30 with player level 25 shows the
                // item without a click handler.
                if(vo.Config.limit_level>Singleton<UserModel>.Instance.Level)continue;

                ButtonExt ext = itemScript.gameObject.AddComponent<ButtonExt>();
                ext.onClickExt += OnSenceItemClick;
            }

            ShowChild(0);
        }

        /// <summary>
        /// A LastTime below 1 (no attempts left) shows a notice and returns, so _curSid keeps its
        /// previous value.
        /// </summary>
        public void OnSenceItemClick(GameObject go)
        {
            if (go.GetComponent<SenceCopyItem>().LastTime < 1)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "cs"), null, null);
                return;
            }

            _curSid = go.GetComponent<SenceCopyItem>().Sid;
            _model.RequestTeamList(_curSid, (ret) =>
                {
                    ShowTeams(ret);
                });
            
        }

        /// <summary>
        /// The diamond cost is spent only if the player confirms. After the mop-up, the main data
        /// is requested again and SetData redraws the panel.
        /// </summary>
        private void SenceMopUp()
        {
            Action action=()=>{
                _model.SenceMopUp(()=>{
                    Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
                });
            };

            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("Adventure", "SenceCopyMopUp", mopUpDiamond),
                Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep"), action, null, false);
        }

        /// <summary>
        /// The title is built from the name of the scene in _curSid, so _curSid must already be
        /// set, as OnSenceItemClick and ShowMembers do.
        /// </summary>
        public void ShowTeams(SenceCopyTeamVO[] sctvs)
        {
            DisplayUtils.DestoryAllChildren(TF_TeamList);
            foreach (SenceCopyTeamVO scv in sctvs)
            {
                GameObject newItem = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TF_TeamList);
                SenceCopyTeamItem itemScript = newItem.GetComponent<SenceCopyTeamItem>();
                
                itemScript.SetData(scv);

                ButtonExt ext = itemScript.gameObject.AddComponent<ButtonExt>();
                ext.onClickExt += OnSenceTeamItemClick; 
            }
            Txt_TeamTitle.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "dw"), Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            ShowChild(1);
        }

        /// <summary>
        /// Items whose VO is null are ignored.
        /// </summary>
        private void OnSenceTeamItemClick(GameObject go)
        {
            SenceCopyTeamItem itemScript = go.GetComponent<SenceCopyTeamItem>();
            SenceCopyTeamVO vo = itemScript.SenceCopyTeamVO;
            if (vo == null) return;

            // A locked team asks for a password before joining; an open team joins at once with an
            // empty password.
            if(vo.isLock)
            {
                //弹出密码框
                DialogSystem.Instance.ShowInputDialog(Singleton<LanguageSystem>.Instance.getText("SenceCopyView","qsrswmm"), Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "zdmm"), 4,
                        (pswd) =>
                        {
                            JoinTeam(vo.teamId, pswd);
                        }, null);
            }
            else
            {
                //直接进入无需密码的队伍
                JoinTeam(vo.teamId, string.Empty);
            }
            
        }

        /// <summary>
        /// On success the fight queue is loaded with the scene's monster_id before the member view
        /// opens, so a later fight uses this scene.
        /// </summary>
        private void JoinTeam(long teamId,string pswd)
        {
            _model.RequestJoinTeam(teamId, pswd,
                    (scv) =>
                    {
                        SenceCopyConfig config = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
                        _model.SetFightQueue(config.monster_id);

                        ShowMembers(_curSid, scv);
                    });
        }


        private void OnCreateTeamClick()
        {
            // A team can only be created for a selected scene.
            if (_curSid == 0) return;
            SenceCopyTeamCreateDialog dlg = SenceCopyTeamCreateDialog.Create(_curSid);
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                string powerStr = dlg.Input_Power.text.Trim();
                // An empty power field is sent as 0.
                int power = string.IsNullOrEmpty(powerStr) ? 0 : int.Parse(powerStr);
                string pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd)) pswd = string.Empty;

                // The create response goes through SetData; its sid is not zero, so the member
                // view opens.
                Singleton<SenceCopyModel>.Instance.RequestCreateTeam(_curSid, power, pswd, (scv) =>
                {
                    dlg.close();
                    SetData(scv);
                });
            });
            DialogSystem.Instance.Show(dlg);
        }

        /// <summary>
        /// Updates _curSid from the given sid, so later fight and battle-end lookups use this
        /// team's scene.
        /// </summary>
        public void ShowMembers(int sid,SenceMemberVO[] vos)
        {
            _curSid = sid;
            Txt_MemberTitle.text = string.Format(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "dw"), Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            DisplayUtils.DestoryAllChildren(Tf_MemberList);
            foreach (SenceMemberVO scv in vos)
            {
                GameObject newItem = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyMemberItem", Tf_MemberList);
                SenceCopyMemberItem itemScript = newItem.GetComponent<SenceCopyMemberItem>();
                itemScript.SetData(scv);
            }

            ShowChild(2);
        }

        /// <summary>
        /// The model's reply redraws the team list for the scene that was just left.
        /// </summary>
        private void OnQuitClick()
        {
            _model.RequestQuitTeam(_curSid, ShowTeams);
        }



        private void OnInviteClick()
        {
            _model.RequestInvite(() =>
            {
                Controller.TopMsg.TopMsgController.Instance.showMsg(Singleton<LanguageSystem>.Instance.getText("SenceCopyView", "yqyfs"));
            });
        }

        /// <summary>
        /// Nothing is sent unless the combat controller allows a special combat. The fight request
        /// is made first; the fight queue is set only if the scene config is found.
        /// </summary>
        private void OnFightClick()
        {
            if (!CombatUIController.Instance.CanCombatSpecial)
                return;

            Debug.Log("One");
            _model.RequestFight();
            Debug.Log("Two");
            SenceCopyConfig config = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
            if (config == null)
                return;
            Debug.Log("Three");
            _model.SetFightQueue(config.monster_id);
        }

        /// <summary>
        /// The isFull flag is not used. A member change reloads the main data only while the panel
        /// is visible in the hierarchy.
        /// </summary>
        private void OnMemberChange(bool isFull)
        {
            if (gameObject.activeInHierarchy)
            {
                Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
            }
        }

        /// <summary>
        /// Shows the rewards from the config of the current scene; it does nothing if no scene is
        /// selected or the config is missing.
        /// </summary>
        private void OnBattleEnd()
        {
            if (_curSid == 0)
                return;

            SenceCopyConfig config = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
            if (config == null)
                return;

            DialogSystem.Instance.ShowSenceCopyEndDlg(config.name, config.rew_exp, config.rew_gold, config.rew_item);
        }

        /// <summary>
        /// The model is static and outlives this view, so the handler is added here and removed in
        /// OnDisable. Without the pairing, each enable would add another subscription and the model
        /// would keep references to a disabled view.
        /// </summary>
        protected void OnEnable()
        {
            _model.MemberChanged += OnMemberChange;
        }

        protected void OnDisable()
        {
            _model.MemberChanged -= OnMemberChange;
        }        
        
    }

}
