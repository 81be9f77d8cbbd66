/*
 * Lists the boss stages the player can fight in a grid and manages the daily sweep button. Init
 * fetches the boss list, the used sweep count and the furthest stage from the server, then
 * RefreshBossList builds one entry per boss and SetMopInfo sets up the sweep button. An entry's
 * buttons close the dialog and either start a boss fight (ChooseBossBtn), which may first ask for
 * diamond confirmation, or switch to that stage (ChangeScene). The sweep path goes MopUpBtn, then
 * a confirmation, then MopUpExcute, which applies the reward and package changes and closes the
 * dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/BossListDialog")]
    public class BossListDialog : DialogBase
    {
        /// <summary>
        /// Parent of the generated boss entries; RemoveAllChild clears it before each rebuild.
        /// </summary>
        public GameObject grid;
        /// <summary>
        /// Wired by SetMopInfo, which replaces its listeners and its interactable state.
        /// </summary>
        public Button MopUp_Button;
        public Text MopTimeText;

        //服务器返回数据
        private List<JsonData> BossList;
        //扫荡次数
        private int mopTime;
        //目前进度
        private int StatgId;



        /// <summary>
        /// The three fields must be filled before RefreshBossList and SetMopInfo run, because both
        /// read them.
        /// </summary>
        public void Init()
        {
            HTTP.JsonAct("?act=Fight.getBoss", null, ret =>
            {

                if (M6Main.Instance.mShowCombatLog)
                {
                    Debug.Log("FIGHT_GETBOSS！ " + ret.Data.ToJson());
                }

                BossList = ret.Data["bossList"].asList();
                mopTime = (int)ret.data["bossMopupNum"];
                //目前进度
                StatgId = (int)ret.data["MaxStage"];

                RefreshBossList();
                SetMopInfo();


            }, true, false);


        }

        /// <summary>
        /// Remaining sweeps = max - mopTime, for example 1 used gives 2 and an active button that
        /// sweeps directly. With 3 used, the remaining count is 0 and the button is greyed and
        /// disabled.
        /// </summary>
        private void SetMopInfo()
        {

            var max = 3;

            string opt;
            if (max - mopTime > 0)
            {
                opt = "#57F10B";
                this.MopUp_Button.GetComponent<Image>().material = null;
                this.MopUp_Button.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                this.MopUp_Button.interactable = true;
                // Listeners are cleared first so repeated calls do not stack extra sweep handlers.
                this.MopUp_Button.onClick.RemoveAllListeners();
                this.MopUp_Button.onClick.AddListener(MopUpExcute);
            }
            else if (mopTime < 3)
            {
                opt = "#57F10B";
                this.MopUp_Button.GetComponent<Image>().material = null;
                this.MopUp_Button.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
                this.MopUp_Button.interactable = true;
                this.MopUp_Button.onClick.RemoveAllListeners();
                this.MopUp_Button.onClick.AddListener(MopUpBtn);
            }
            else
            {
                opt = "#E41401";
                // The disabled state swaps in a grey material instead of hiding the button.
                Material material = Resources.Load<Material>("Materials/Grey Material");
                this.MopUp_Button.GetComponent<Image>().material = material;
                this.MopUp_Button.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
                this.MopUp_Button.interactable = false;
            }
            //"今日剩余扫荡次数：color{yellowopt}（{white}{moptime}{yellow}/{white}3{yellow}）"
            MopTimeText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "MopTime", opt, max - mopTime);
        }

        /// <summary>
        /// Rebuilds the grid from BossList in server order. Each entry is named after its stage
        /// sid, and the button handlers get that name back as a string.
        /// </summary>
        private void RefreshBossList()
        {

            // Old entries are removed first so a refresh never duplicates rows.
            RemoveAllChild(grid);

            var Progress = StatgId;
            var frontlock = 0;
            for (int i = 0; i < BossList.Count; i++)
            {
                GameObject GameObject = DisplayUtils.CreateUiToParent("GUI/CombatUI/BossListDetail", grid.transform);


                //boss前景
                Galletor.Hunter.Model.VO.Common.SenceVO _sence = Singleton<StaticHttpData>.Instance.GetSence((int)BossList[i]["sid"]);
                // The NPC shown for the entry comes from the stage's npc_id, not from the boss
                // list itself.
                Galletor.Hunter.Model.VO.Common.NpcVO senceNpc = Singleton<StaticHttpData>.Instance.GetNpc(_sence.npc_id);


                GameObject.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", senceNpc.lv);
                GameObject.name = _sence.sid.ToString();

                //未解锁
                if (_sence.sid > Progress || _sence.level_in > Singleton<UserModel>.Instance.Level)
                {
                    GameObject.transform.Find("unlock").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "Lock", senceNpc.lv);
                    Material material = Resources.Load<Material>("Materials/Grey Material");
                    GameObject.transform.Find("HeadIcon/HeadIcon").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/head/74X74/" + senceNpc.icon, typeof(Sprite)) as Sprite;
                    GameObject.transform.Find("HeadIcon/HeadIcon").GetComponent<Image>().material = material;
                    GameObject.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", senceNpc.lv);
                    GameObject.transform.Find("Button").GetComponent<Button>().interactable = false;

                    //置灰
                    GameObject.transform.Find("SenceName").gameObject.SetActive(false);
                    GameObject.transform.Find("BossName").gameObject.SetActive(false);
                    GameObject.transform.Find("Time").gameObject.SetActive(false);
                    GameObject.transform.Find("Button").gameObject.SetActive(false);
                    //解锁
                    GameObject.transform.Find("unlock").gameObject.SetActive(true);
                    GameObject.transform.Find("unlock").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "Lock", senceNpc.lv);
                    GameObject.transform.Find("Image").GetComponent<Image>().material = material;
                    GameObject.GetComponent<Button>().interactable = false;
                    GameObject.GetComponent<Image>().material = material;
                    // The loop stops at the first locked stage, so only that one locked entry is
                    // created and no later stages appear.
                    break;
                }
                else
                {
                    GameObject.transform.Find("SenceName").GetComponent<Text>().text = _sence.name;
                    GameObject.transform.Find("BossName").GetComponent<Text>().text = senceNpc.name + " " + senceNpc.lv + "级";
                    // Shows fights used against the limit of 3, for example "(1/3)".
                    GameObject.transform.Find("Time").GetComponent<Text>().text = "(" + BossList[i]["num"] + "/3)";

                    GameObject.transform.Find("HeadIcon/HeadIcon").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/head/74X74/" + senceNpc.icon, typeof(Sprite)) as Sprite;
                    GameObject.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", senceNpc.lv);
                    // Copied into a local so each lambda captures this entry's sid rather than a
                    // shared variable.
                    var bname = GameObject.name;
                    // Fights remain while num < 3, so the button fights directly. Otherwise the
                    // button opens a confirmation quoting the stage's use_diamond cost before
                    // fighting.
                    if (3 - (int)BossList[i]["num"] > 0)
                    {
                        GameObject.transform.Find("Time").GetComponent<Text>().color = Color.green;
                        GameObject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { close();ChooseBossBtn(bname);});
                    }
                    else
                    {
                        GameObject.transform.Find("Time").GetComponent<Text>().color = Color.red;
                        GameObject.transform.Find("Time").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("BossListDialog", "NoneTime");
                        GameObject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { DialogSystem.Instance.ShowAffirmDialog(   Singleton<LanguageSystem>.Instance.getReplaceTxt("BossListDialog", "usediamond",
                                                                     _sence.use_diamond),
                                                                 Singleton<LanguageSystem>.Instance.getText("BossListDialog", "tips"), () =>
                                                                 {close();ChooseBossBtn(bname);}); });
                    }

                    // Clicking the entry itself, rather than its fight button, closes the dialog
                    // and moves to that stage.
                    GameObject.GetComponent<Button>().onClick.AddListener(() => { close(); ChangeScene(bname); });
                   
                }



                // The entry matching the reached stage gets the new marker, and frontlock records
                // its index.
                if (Progress == _sence.sid)
                {
                    GameObject.transform.Find("NewIcon").gameObject.SetActive(true);
                    frontlock = i;
                }
                else if (Progress == _sence.sid)
                {
                    frontlock = i - 1;
                    GameObject.transform.Find("NewIcon").gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Fights directly while num &lt; 3. From 3 onward it asks for confirmation showing the
        /// diamond cost first, and the fight only runs if the player confirms.
        /// </summary>
        private void FightBossBtn(string bname, int num, int diamond)
        {
            Debug.Log("有没有到这里" + num);
            if (num >= 3)
            {
                Debug.Log("有没有到这里");
                DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("artifact", "advance tips", diamond),
                                                                 Singleton<LanguageSystem>.Instance.getText("artifact", "diamond advance title"), () =>
                                                                 {
                                                                     close();
                                                                     ChooseBossBtn(bname);
                                                                 });
            }
            else
            {
                close();
                ChooseBossBtn(bname);



            }
        }
        /// <summary>
        /// name is the entry's GameObject name, a stage sid string, so int.Parse expects a number.
        /// </summary>
        private void ChangeScene(string name)
        {

            int senceId = int.Parse(name);
            WWWForm form = new WWWForm();
            form.AddField("sid", senceId);

            HTTP.JsonAct("?act=Fight.choiceCopy", form, (GameResponse ret) =>
            {
                CombatLog _combatData = ret.data.GetType<CombatLog>();
                // The direction text is updated only when the requested stage differs from the one
                // the current combat log is playing.
                if (CombatLogPlayer.Instance.CurrentLog.stageId != senceId)//比较战斗流水
                {
                    CombatUIController.Instance.SetTowardsText();
                }
                // The coroutine runs on M6Main rather than on this dialog, which was already
                // closed before the request.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat(_combatData));
            }, true, false);


        }

        private void ChooseBossBtn(string name)
        {

            // Without permission for a special combat, the click does nothing and no request is
            // sent.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }


            // The entry's stage sid is sent as the bossId.
            int bossId = int.Parse(name);

            WWWForm form = new WWWForm();
            form.AddField("bossId", bossId);
            HTTP.JsonAct("?act=Fight.fightBoss", form, (GameResponse ret) =>
            {
                if (M6Main.Instance.mShowCombatLog)
                {
                    Debug.Log("FIGHT_FIGHTBOSS！ " + ret.Data.ToJson());
                }

                CombatLog _combat = ret.data.GetType<CombatLog>();
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.BossFight(_combat));
            }, true, false);

        }

        //扫荡
        private void MopUpBtn()
        {
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getText("BossListDialog", "sfqrsd"), Singleton<LanguageSystem>.Instance.getText("BossListDialog", "sdbs"), MopUpExcute);

        }

        /// <summary>
        /// Sends no parameters, since the server decides what a sweep yields.
        /// </summary>
        private void MopUpExcute()
        {
            HTTP.JsonAct("?act=Fight.mopup", null, (GameResponse ret) =>
            {

                // The slide message with the same reward data is shown only after the item dialog
                // is dismissed.
                DialogSystem.Instance.ShowGetItemDialog(ret.data, Singleton<LanguageSystem>.Instance.getText("BossListDialog", "sdbs"), Singleton<LanguageSystem>.Instance.getText("BossListDialog", "gxhd"), () => { TopMsgController.Instance.ShowSlide(ret.data); });
                // The local package is updated only when the response includes a packageChange
                // block.
                if (ret.data["packageChange"] != null)
                {
                    var changedata = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(changedata);
                }

                close();
            }, true, false);

        }


        /// <summary>
        /// Instantiates the prefab under parent (or unparented when parent is null), then resets
        /// its local scale, position and rotation and zeroes its RectTransform sizeDelta.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefab = ResourcesUtil.Load(prefabPath);

            GameObject net = UnityEngine.Object.Instantiate(prefab) as GameObject;

            if (parent != null)
            {
                net.transform.SetParent(parent.transform);
            }
            net.transform.localScale = Vector3.one;
            net.transform.localPosition = Vector3.zero;
            net.transform.localEulerAngles = Vector3.zero;
            net.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return net;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            // GridLayoutGroup 脚本更新子元素,设置隐藏会闪烁，需要立即隐藏后删除
            while (parentGameObject.transform.childCount > 0)
            {
                // 如果直接Destory孩子，有可能在孩子还Destory之前父节点已经访问到
                Transform child = parentGameObject.transform.GetChild(0);
                // Destroy is deferred to the end of the frame, so without detaching first
                // childCount would never drop and this loop would not end.
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Fills the static labels and enables closing by clicking the mask.
        /// </summary>
        protected override void Awake()
        {
            CachedTransform.Find("MopUpBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-yijiansaodang");
            // Set before base.Awake runs.
            isClickMaskClose = true;
            base.Awake();

            transform.Find("TopName/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "bossListTitle");
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "bossListTips");
            // On TV builds the grid fills from the upper-left corner.
            if (M6Main.Instance.IsPrilerelTV)
            {
                grid.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
            }
        }


        /// <summary>
        /// Creates the view through the framework and shows it immediately, returning the request
        /// to the caller.
        /// </summary>
        public Framework.MonoView.CreateViewRequest<BossListDialog> Create()
        {
            var request = Framework.MonoView.Create<BossListDialog>();
            request.View.Show();
            return request;
        }
    }

}
