/*
 * Runs the martial-skill panel: five equipped-skill slots under BringSkillList, a pool of
 * unequipped skills, a detail view with upgrade costs, and a skill-point counter that counts down
 * to the next point. ShowMartial wires the slot buttons and fetches owned skills from the server
 * into noEquipSkillsList. SetSkill splits UserModel.Skills into slot skills and Totems and fills
 * the slots. Slot clicks lead to MartialStatePanel or SetMartialList, and LoadSkill, UnloadSkill
 * and SkillLevelUp post to the server and rebuild the UI in their callbacks. The methods share
 * chooseBringSkill, chooseskillId and pointNum, and the timer only runs after SetSkillPoint
 * creates it, driven by Update.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Bazaar;

namespace Galletor.Hunter.Controller.Martial
{
    public class MartialDetail : MonoBehaviour
    {
        /// <summary>
        /// Shows the current point count: green with a fixed suffix when full, or followed by a
        /// mm:ss countdown to the next point.
        /// </summary>
        public Text LastPointText;//剩余技能点
        //带出技能的选择框
        public GameObject BringSkillList;
        //正常状态下的武艺界面
        public GameObject martialState;
        //选择技能的界面
        public GameObject ChooseMartial;
        //锁定的武艺面
        public GameObject LockMartial;
        //没有装备技能的容器
        public GameObject NoEquipSkillGrid;
        //装备升级物品的界面
        public GameObject UseInfo;
        //升级技能界面的  技能点
        public Text point;
        //装载的武艺
        public Button Btn_Exchange;
        public Button Btn_Unload;

        //装载的技能池
        public GameObject Strone;

        /// <summary>
        /// Root of the detail UI, set by ShowMartial or ShowOtherPlayerMartial; MartialStatePanel
        /// finds its children through it, so one of those must run first.
        /// </summary>
        private GameObject go;
        //选择带出的技能
        private int chooseBringSkill;
        //选择的技能ID
        private int chooseskillId;
        /// <summary>
        /// Local copy of the player's skill points, compared with a skill's levelup_misc cost and
        /// raised by TimerCallBack.
        /// </summary>
        private int pointNum;
        /// <summary>
        /// Seconds left until the next point; TimerCallBack lowers it by one on each tick.
        /// </summary>
        private int recoverTime;
        private int maxPoint;
        /// <summary>
        /// Full recovery interval in seconds, reloaded into recoverTime after each recovered point.
        /// </summary>
        private int skill_point_recover_time;
        /// <summary>
        /// Raw skill ids from Skill.getSkills, before filtering by type.
        /// </summary>
        private List<int> noEquipSkillsListone;
        /// <summary>
        /// Type-1 skill ids shown in the pool grid; LoadSkill and UnloadSkill keep it in step
        /// locally after each server reply.
        /// </summary>
        private List<int> noEquipSkillsList;//第二步获得的
        //计时器
        private Timer TimerSpan;
        /// <summary>
        /// Ids of the equipped type-1 skills, in UserModel.Skills order. Slot i shows skilla[i], so
        /// LoadSkill uses IndexOf here to find a skill's slot.
        /// </summary>
        private List<int> skilla;

        /// <summary>
        /// Creates the lists before any Show call can use them, then fills the labels from
        /// LanguageSystem through fixed child paths; renaming those children in the prefab makes
        /// Find return null here.
        /// </summary>
        void Awake()
        {
            skilla = new List<int>();

            //将值放入到集合中

            noEquipSkillsListone = new List<int>();

            noEquipSkillsList = new List<int>();
            transform.Find("martialState/martialUpBtn/name").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-shengjijineng");
            transform.Find("martialState/Btn_change/Image").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-qiehuan");
            transform.Find("ChooseMartial/martialUnloadBtn/name").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi_xiexia");
            transform.Find("martialState/martialUpBtn/name").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-shengjijineng");
            transform.Find("martialState/MidInfo/point").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("MartialDetail", "jnd");
            transform.Find("martialState/GameObject/price").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("MartialDetail", "xhjb");
        }

        /// <summary>
        /// Passes Time.time to the timer every frame so the timer made in SetSkillPoint can
        /// advance.
        /// </summary>
        void Update()
        {
            if (TimerSpan == null)
                return;
            float atime = Time.time;
            TimerSpan.exec(atime);
        }
        #region   其他玩家武艺界面
        //显示武艺界面
        public void ShowOtherPlayerMartial(Transform parent)
        {
            // Reuses an existing child named MartialDetail so repeated calls don't add a second
            // copy.
            if (parent.Find("MartialDetail") == null)
            {
                go = DisplayUtils.CreateUiToParent("GUI/Martial/martialDetail", parent);
            }
            else
            {
                go = parent.Find("MartialDetail").gameObject;
            }
        }

        #endregion

        #region   武艺界面
        //显示武艺界面
        public void ShowMartial(Transform parent)
        {
            if (parent.Find("MartialDetail") == null)
            {
                go = DisplayUtils.CreateUiToParent("GUI/Martial/martialDetail", parent);
            }
            else
            {
                go = parent.Find("MartialDetail").gameObject;
            }

            //装备按钮
            Btn_Exchange.onClick.RemoveAllListeners();
            Btn_Exchange.onClick.AddListener(() =>
            {
                // Opens the pool for the selected slot, passing whatever SkillInfo that slot
                // currently holds.
                GameObject skill = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                SkillVO iteminfo = skill.GetComponent<MartialItem>().SkillInfo;
                SetMartialList(chooseBringSkill, iteminfo);
            });

            //卸载按钮
            Btn_Unload.onClick.RemoveAllListeners();
            Btn_Unload.onClick.AddListener(() =>
            {
                GameObject skill = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                SkillVO iteminfo = skill.GetComponent<MartialItem>().SkillInfo;
                UnloadSkill(chooseBringSkill, iteminfo);
            });

            // Cleared before the request because the callback only appends; without this, ids from
            // an earlier opening would appear twice.
            noEquipSkillsList.Clear();//清空以防者现在拥有的技能

            // Sends no form. The callback runs later, so the pool stays empty until the reply
            // arrives.
            HTTP.JsonAct("?act=Skill.getSkills", null, (ret) =>
            {
                noEquipSkillsListone = ret.data["skills"].GetType<int[]>().ToList();
                foreach (var skillId in noEquipSkillsListone)
                {
                    // Keeps only ids that exist in static data with type 1. For example, a reply
                    // [101, 205, 999] where 205 has type 2 and 999 is unknown gives [101].
                    if (StaticHttpData.Instance.GetSkill(skillId) != null && StaticHttpData.Instance.GetSkill(skillId).type == 1)
                    {
                        noEquipSkillsList.Add(skillId);
                    }
                }
                MartialController.Instance.View.OnRefreshOfSeverData();
            });
        }
        //设置技能
        public void SetSkill(bool isopen = true)
        {
            //把所有的战技清空
            UserModel.Instance.Totems.Clear();
            //把技能ID存进去
            skilla.Clear();

            //将面板更换
            martialState.gameObject.SetActive(true);
            ChooseMartial.gameObject.SetActive(false);
            //根据数据修改界面
            for (int i = 0; i < UserModel.Instance.Skills.Length; i++)
            {
                if (StaticHttpData.Instance.GetSkill(UserModel.Instance.Skills[i]) !=null
                    && StaticHttpData.Instance.GetSkill(UserModel.Instance.Skills[i]).type == 1)
                {
                    skilla.Add(UserModel.Instance.Skills[i]);
                }
                else
                {
                    UserModel.Instance.Totems.Add(UserModel.Instance.Skills[i]);
                }
            }
            //获取用武将列表
            List<SkillVO> myMessage = skilla.Select(skillId => StaticHttpData.Instance.GetSkill(skillId)).Where(skill => skill != null).ToList();
            // Exactly five slots, found by the child names "0" to "4". Slots past the skill count
            // are set empty with mode 0, and skills beyond the fifth are not shown.
            for (int i = 0; i < 5; i++)
            {
                GameObject go = BringSkillList.transform.Find(i.ToString()).gameObject;
                //武艺
                if (i < myMessage.Count)
                {
                    go.GetComponent<MartialItem>().SetMartialItem(this, i, 1, myMessage[i]);
                }
                else
                {
                    go.GetComponent<MartialItem>().SetMartialItem(this, i, 0, null);
                }
                // After a rebuild slot 0 is always selected, and chooseskillId becomes 0 when no
                // slot skill exists.
                if (i == 0)
                {
                    chooseBringSkill = i;
                    if (myMessage.Count > 0)
                    {
                        chooseskillId = myMessage[0].id;
                    }
                    else
                    {
                        chooseskillId = 0;
                    }
                    go.GetComponent<MartialItem>().ClickSkill(0);
                }
            }
        }

        /// <summary>
        /// Reapplies the selected slot's current SkillInfo with mode 1. SetBuyOver calls it right
        /// after swapping in the next-level skill.
        /// </summary>
        private void refreshSkill()
        {
            print("refreshSkill方法");
            GameObject skill = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
            SkillVO iteminfo = skill.GetComponent<MartialItem>().SkillInfo;
            skill.GetComponent<MartialItem>().SetMartialItem(this, chooseBringSkill, 1, iteminfo);
        }
        //设置技能点
        public void SetSkillPoint(int num, int numCt, int max_point, int recover)
        {
            pointNum = num;
            maxPoint = max_point;
            skill_point_recover_time = recover;
            recoverTime = numCt;
            TimerSpan = new Timer(1f, TimerCallBack, -1);
            // Only minutes and seconds are displayed; for example, 90 seconds shows as 01:30.
            TimeSpan ts = new TimeSpan(0, 0, recoverTime);

            // The full case shows green text and never starts the timer. Zero points shows a red
            // countdown, and any other count shows a white one; a count above max_point also takes
            // this last path.
            if (pointNum == max_point)
            {
                LastPointText.text = pointNum + LanguageSystem.Instance.getText("MartialDetail", "dsym");
                LastPointText.color = Color.green;
            }
            else if (pointNum == 0)
            {
                LastPointText.text = pointNum + " (" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + ")";
                LastPointText.color = Color.red;
                TimerSpan.Start();
            }
            else
            {
                LastPointText.text = pointNum + " (" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + ")";
                LastPointText.color = Color.white;
                TimerSpan.Start();
            }
        }
        //控制技能点恢复
        public void TimerCallBack(Timer t)
        {
            // Runs once per timer interval of 1 and counts the remaining seconds down.
            recoverTime--;
            if (recoverTime <= 0)
            {
                // The timer stops once the last point up to maxPoint has been added. For example,
                // with max 10 and 9 points held, it adds the tenth point, stops and shows the
                // full text.
                if (pointNum < maxPoint - 1)
                {
                    // Leaving zero points turns the red text back to white.
                    if (pointNum == 0)
                    {
                        LastPointText.color = Color.white;
                    }
                    pointNum++;
                    MartialController.Instance.skill_point++;
                    // Restarts the interval and copies the counter into MartialController, so the
                    // controller's skill_point and skill_point_ct follow this panel.
                    recoverTime = skill_point_recover_time;
                    MartialController.Instance.skill_point_ct = skill_point_recover_time;
                }
                else
                {
                    // Guards the case where the points are already at maxPoint when the countdown
                    // expires, so no point is added beyond the cap.
                    if (pointNum < maxPoint)
                    {
                        pointNum++;
                        MartialController.Instance.skill_point++;
                    }
                    t.Stop();
                    LastPointText.text = pointNum + LanguageSystem.Instance.getText("MartialDetail", "dsym");
                    LastPointText.color = Color.green;
                    // A controller countdown of 0 goes with the full state shown above.
                    MartialController.Instance.skill_point_ct = 0;
                    return;
                }
            }
            // Redraws the countdown every tick; for example, recoverTime 61 with 4 points shows "4
            // (01:01)".
            TimeSpan ts = new TimeSpan(0, 0, recoverTime);
            LastPointText.text = pointNum + " (" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + ")";
        }

        //武艺详细界面
        /// <summary>
        /// 调出武艺详细界面
        /// </summary>
        /// <param name="ChooseSkillVo">信息</param>
        /// <param name="chooseSkill">位置</param>
        /// <param name="isPadded">状态  0是武艺详细  1是装备武艺界面</param>
        /// <param name="IsOthers">是否是其他玩家。true 是 false 否</param>
        public void MartialStatePanel(SkillVO ChooseSkillVo, int chooseSkill, int isPadded = 0, bool IsOthers = false)
        {
            //状态界面
            martialState.SetActive(true);
            //选择列表界面
            ChooseMartial.SetActive(false);
            //中间分割线
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(false);
            //空栏位提示界面
            LockMartial.SetActive(false);
            //改变位置
            if (chooseBringSkill != chooseSkill)
            {
                chooseBringSkill = chooseSkill;
            }
            if (ChooseSkillVo != null)
            {
                chooseskillId = ChooseSkillVo.id;
            }
            else
            {
                chooseskillId = 0;
            }
            //恢复其他选择项的选择框
            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                // Only clears the marker on the other slots; the selected slot's marker is left
                // for the caller, as LoadSkill turns it on.
                if (i != chooseBringSkill)
                {
                    BringSkillList.transform.GetChild(i).Find("choose").gameObject.SetActive(false);
                }
            }
            // Locked means the skill's unlock level is above the player's. For example, unlock 30
            // at level 25 appends the locked suffix to the name and shows the unlock line instead
            // of upgrade info.
            bool isUp = ChooseSkillVo.unlock > UserModel.Instance.Level;
            Text martialName = go.transform.Find("martialState/TopInfo/martialName").GetComponent<Text>();
            martialName.text = ChooseSkillVo.GetName;
            // The name colour is taken from the controller's skillQuality table by the skill's
            // quality.
            martialName.color = MartialController.skillQuality[ChooseSkillVo.GetQuality];
            if (isUp)
            {
                martialName.text += LanguageSystem.Instance.getText("MartialDetail", "wjs");
            }

            Text othertext = go.transform.Find("martialState/detailText").GetComponent<Text>();
            string othertextstr = string.Empty;
            if (isUp)
            {
                // Adds a closing color tag after the description, which pairs with a tag opened by
                // the prefix text.
                othertextstr += (LanguageSystem.Instance.getText("MartialDetail", "jnsm") + ChooseSkillVo.GetDesc+"</color>" + "\n");
            }
            else if (!isUp)
            {
                othertextstr += LanguageSystem.Instance.getText("MartialDetail", "sm") + ChooseSkillVo.GetDesc + "\n";
                // next_id 0 marks the top level. Otherwise the next level's description comes from
                // static data.
                if (ChooseSkillVo.next_id != 0)
                {
                    othertextstr += LanguageSystem.Instance.getText("MartialDetail", "xjxg") + StaticHttpData.Instance.GetSkill(ChooseSkillVo.next_id).GetDesc + "\n";
                }
                else
                {
                    othertextstr += LanguageSystem.Instance.getText("MartialDetail", "ymj");
                }
            }
            if (!isUp)
            {
                string color;
                // Red when there is no next level or the next level unlocks above the player's
                // level, lime otherwise. The colour name sits between two language fragments to
                // form a rich-text tag.
                if (ChooseSkillVo.next_id == 0 || StaticHttpData.Instance.GetSkill(ChooseSkillVo.next_id).unlock > UserModel.Instance.Level)
                {
                    color = "red";
                }
                else
                {
                    color = "lime";
                }
                if (ChooseSkillVo.next_id != 0)
                {
                    othertextstr += LanguageSystem.Instance.getText("MartialDetail", "xydj") + color + LanguageSystem.Instance.getText("MartialDetail", "xydjj") + StaticHttpData.Instance.GetSkill(ChooseSkillVo.next_id).unlock + LanguageSystem.Instance.getText("MartialDetail", "ji");
                }
                else
                {
                    othertextstr += LanguageSystem.Instance.getText("MartialDetail", "yddj");
                }
                // Point cost colour: for example, a cost of 3 with 2 points held shows red.
                if (ChooseSkillVo.levelup_misc > pointNum)
                {
                    color = "red";
                }
                else
                {
                    color = "lime";
                }
                if (ChooseSkillVo.next_id != 0)
                {
                    point.text = "<color=" + color + ">" + ChooseSkillVo.levelup_misc.ToString() + "</color>";
                }
                else
                {
                    // At the top level the point cost reads 0.
                    point.text = "0";
                }
            }
            else if (isUp)
            {
                othertextstr += ("\n" + LanguageSystem.Instance.getText("MartialDetail", "jsdj") + ChooseSkillVo.unlock + LanguageSystem.Instance.getText("MartialDetail", "j"));
            }
            othertext.text = othertextstr;
            //如果是自己
            if (!IsOthers)
            {
                Text price = go.transform.Find("martialState/TopInfo/Price/PriceNum").GetComponent<Text>();
                //技能
                string[] itmeid = ChooseSkillVo.item_num.Split('_');
                long itmemax;
                //判断是否拥有升级物品
                if (!string.IsNullOrEmpty(ChooseSkillVo.item_num) && PackageModel.Instance.GetItemByItemId(int.Parse(itmeid[0])) != null)
                {
                    itmemax = PackageModel.Instance.GetItemNumById(int.Parse(itmeid[0]), true);
                }
                else
                {
                    itmemax = 0;
                }
                //如果有下一级
                if (ChooseSkillVo.next_id != 0)
                {
                    UseInfo.gameObject.SetActive(true);
                    // "0" means no material is needed. The material text shows the name and
                    // owned/needed, green when enough is owned; for example, needing 5 with 3
                    // owned shows "3/5" in red.
                    if (!string.IsNullOrEmpty(ChooseSkillVo.item_num) && ChooseSkillVo.item_num != "0")
                    {
                        Strone.gameObject.SetActive(true);
                        UseInfo.transform.Find("material/materialText").gameObject.SetActive(true);
                        //如果所需数量大于现有数量
                        string stroneNum;
                        int needNum = int.Parse(itmeid[1]);
                        ItemVO item = StaticHttpData.Instance.GetItem(int.Parse(itmeid[0]));
                        long stroneNumMy = PackageModel.Instance.GetItemNumById(int.Parse(itmeid[0]), true);
                        if (stroneNumMy >= needNum)
                        {
                            stroneNum = "#57F10B";
                        }
                        else
                        {
                            stroneNum = "#E41401";
                        }
                        UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\n<color={1}>{2}/{3}</color>", StaticHttpData.Instance.GetItem(int.Parse(itmeid[0])).name, stroneNum, stroneNumMy, needNum);
                        //金币的判断
                        //将金币的状态改变
                        int Price = StaticHttpData.Instance.GetSkill(ChooseSkillVo.id).levelup_gold;
                        // Red when the price is at least the player's gold: a price of 500 with
                        // 500 gold shows red, while the price is otherwise orange.
                        string PriceMeat = Price >= UserModel.Instance.Gold ? "#E41401" : "#FF7800";
                        UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", PriceMeat, Price);
                        //五石的状态
                        SetStroneInfo(Strone, StaticHttpData.Instance.GetItem(int.Parse(itmeid[0])), int.Parse(itmeid[1]));
                    }
                    else
                    {
                        //将金币的状态改变
                        int Price = StaticHttpData.Instance.GetSkill(ChooseSkillVo.id).levelup_gold;
                        string PriceMeat = Price >= UserModel.Instance.Gold ? "#E41401" : "#FF7800";
                        UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", PriceMeat, Price);

                        Strone.gameObject.SetActive(false);
                        UseInfo.transform.Find("material/materialText").gameObject.SetActive(false);
                    }
                }
                else if (ChooseSkillVo.next_id == 0)
                {
                    UseInfo.gameObject.SetActive(false);
                }
                //判断是否时满级
                if (ChooseSkillVo.next_id != 0)
                {
                    // A new event object replaces onClick as a whole, so repeated opens don't
                    // stack SkillLevelUp calls.
                    Button.ButtonClickedEvent but = new Button.ButtonClickedEvent();
                    but.AddListener(() =>
                    {
                        SkillLevelUp();
                    });
                    go.transform.Find("martialState/martialUpBtn").GetComponent<Button>().onClick = but;
                    go.transform.Find("martialState/martialUpBtn").GetComponent<Button>().interactable = true;
                }
                else
                {
                    go.transform.Find("martialState/martialUpBtn").GetComponent<Button>().interactable = false;
                }
            }
        }
        //为五石赋值设置的
        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {
            Image icon = IconGO.transform.Find("Image").GetComponent<Image>();
            if (Info.icon == "0")
            {
                icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                icon.overrideSprite = ResourcesUtil.Load("icon/" + Info.icon, typeof(Sprite)) as Sprite;
            }
            // Native size with centred anchors keeps the sprite at its own pixel size in the
            // middle of the slot.
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            Text level = IconGO.transform.Find("Level").GetComponent<Text>();

            level.text = string.Format("x{0}", num);

            switch (Info.quality)
            {
                case 0:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/0", typeof(Sprite)) as Sprite;
                    break;
                case 1:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    break;
                case 4:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    break;
                case 5:
                    IconGO.GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/Red", typeof(Sprite)) as Sprite;
                    break;
            }
            // A new vo is made per call and captured by the click listener; old listeners are
            // removed first so only the latest item's tips appear.
            PackageInfoVO vo = new PackageInfoVO();
            vo.itemId = Info.itemId;
            vo.num = num;
            //添加点击道具图片变得tips事件
            IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            IconGO.gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                DialogSystem.Instance.ShowItemTipsDialog(vo);
            });
        }
        //武艺列表详细界面
        public void SetMartialList(int chooseSkill, SkillVO skillInfo)
        {
            //将面板更换
            martialState.gameObject.SetActive(false);
            ChooseMartial.gameObject.SetActive(true);
            //中间分割线
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(true);

            //改变位置
            if (chooseBringSkill != chooseSkill)
            {
                // Clears the previous slot's marker only when the selection moves to another slot.
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
                chooseBringSkill = chooseSkill;
            }
            if (skillInfo != null)
            {
                chooseskillId = skillInfo.id;
            }
            else
            {
                chooseskillId = 0;
            }
            //判断是显示装备按钮还是卸下按钮
            if (skillInfo != null)
            {
                // The unload button is shown only when the slot holds a skill.
                Btn_Unload.gameObject.SetActive(true);
            }
            else
            {
                Btn_Unload.gameObject.SetActive(false);
            }

            DisplayUtils.DestoryAllChildren(NoEquipSkillGrid.transform);
            if (noEquipSkillsList != null)
            {
                for (int i = 0; i < noEquipSkillsList.Count; i++)
                {
                    SkillVO item = StaticHttpData.Instance.GetSkill(noEquipSkillsList[i]);
                    if (item != null)
                    {
                        GameObject itemGo = DisplayUtils.CreateUiToParent("GUI/Martial/MartialItem",
                            NoEquipSkillGrid.transform);
                        itemGo.GetComponent<MartialItem>().SetMartialItem(this, 0, 2, item);
                    }

                }
            }
        }

        //卸载武艺
        private void UnloadSkill(int choose, SkillVO item)
        {
            //发送消息给服务器进行武将装备
            WWWForm skillvalues = new WWWForm();
            skillvalues.AddField("skillId", item.id);
            HTTP.JsonAct("?act=Skill.unloadSkill", skillvalues, (ret) =>
            {
                //替换武艺
                GameObject skill = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                noEquipSkillsList.Add(skill.GetComponent<MartialItem>().SkillInfo.id);//这儿放到集合里面是第二步   没有装备武艺的集合
                print("++++++++++++++++++++++卸载增加的skill" + skill.GetComponent<MartialItem>().SkillInfo.id);
                skill.GetComponent<MartialItem>().SetMartialItem(this, chooseBringSkill, 0, null);
                SetMartialList(chooseBringSkill, null);
                //这儿又重新给所有装备的武艺进行赋值
                SetSkill(false);
            });
        }

        //装载武艺
        public void LoadSkill(int skillID)
        {
            //发送消息给服务器进行武将装备
            WWWForm skillvalues = new WWWForm();
            // When the slot is occupied, the current skill is sent as switchSkillId so the server
            // swaps rather than fills.
            if (chooseskillId != 0)
            {
                skillvalues.AddField("switchSkillId", chooseskillId);
            }
            // The server index is offset by 10; for example, slot 2 is sent as 12.
            skillvalues.AddField("index", chooseBringSkill + 10);
            skillvalues.AddField("skillId", skillID);
            HTTP.JsonAct("?act=Skill.mountSkill", skillvalues, (ret) =>
            {
                print("装载技能" + skillID + chooseBringSkill);
                //替换武艺
                GameObject skill = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
                //交换武艺
                if (chooseskillId != 0)
                {
                    // On a swap, the skill being replaced goes back into the pool before the slots
                    // are rebuilt.
                    noEquipSkillsList.Add(skill.GetComponent<MartialItem>().SkillInfo.id);//这儿放到集合里面是第二步   没有装备武艺的集合
                    print("++++++++++++++++++++++切换增加的skill" + skill.GetComponent<MartialItem>().SkillInfo.id);
                }
                SkillVO skillInfo = StaticHttpData.Instance.GetSkill(skillID);
                //将新的武艺带到武艺装备界面
                SetSkill();
                // SetSkill fills the slots in order and selects slot 0; the slot the new skill
                // landed in is selected instead.
                int mountIndex = Math.Max(skilla.IndexOf(skillID), 0);
                //将新的战技带到装备状态界面
                MartialStatePanel(skillInfo, mountIndex, 0, false);
                // MartialStatePanel leaves the selected marker alone, so it is turned on here for
                // the mounted slot.
                BringSkillList.transform.GetChild(mountIndex).Find("choose").gameObject.SetActive(true);
                // List.Remove drops only the first matching id from the pool.
                noEquipSkillsList.Remove(skillID);//从集合中移除现在穿戴的技能
            });
        }

        /// <summary>
        /// 武艺升级
        /// </summary>
        private void SkillLevelUp()
        {
            if (MartialController.Instance.isShowEffect == true)
            {
                MartialController.Instance.DestoryEffect();
            }
            AudioManager.Instance.PlayClick();
            SkillVO chooseSkill = BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<MartialItem>().SkillInfo;
            SkillVO skillInfo = StaticHttpData.Instance.GetSkill(chooseSkill.next_id);
            // Strictly greater, so a cost equal to the player's gold passes this check.
            if (chooseSkill.levelup_gold > UserModel.Instance.Gold)
            {
                AudioManager.Instance.PlayError();
                //金币不足
                DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getText("ShowEquipView", "dscj"),
                    LanguageSystem.Instance.getText("ShowEquipView", "jbbz"), () =>
                    {
                        BazaarViewController.Instance.Show(BazaarViewController.AllBazaarSubtype.BuyGold);
                    });
                return;
            }
            else if (chooseSkill.levelup_misc > pointNum)
            {
                AudioManager.Instance.PlayError();
                // In GM mode, missing points are bought with no dialog, and BuySkillPoint retries
                // the level-up after its reply.
                if (M6Main.Instance.GM)
                {
                    BuySkillPoint(chooseSkill);
                    return;
                }

                // The dialog text gets the shortfall times 20 and the shortfall; for example, a
                // cost of 5 with 2 points gives 60 and 3.
                int needMisc = chooseSkill.levelup_misc - pointNum;
                DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getReplaceTxt("martial", "buy point", needMisc*20, needMisc), LanguageSystem.Instance.getText("dialog", "tip title"), () =>
                {
                    BuySkillPoint(chooseSkill);
                });
                return;
            }
            else if (skillInfo.unlock > UserModel.Instance.Level)
            {
                AudioManager.Instance.PlayError();
                TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("MartialDetail", "djbg"));
                return;
            }
            else
            {
                //下证武艺升级消耗的物品和消耗的数量
                string[] itmeid = chooseSkill.item_num.Split('_');
                long itmemax = 0;

                //1判断是否升级需要的物品，如果需要，将物品数量跟需要的数量做对比
                if (!string.IsNullOrEmpty(chooseSkill.item_num) && chooseSkill.item_num != "0")
                {
                    //判断是否拥有升级物品
                    if (PackageModel.Instance.GetItemByItemId(int.Parse(itmeid[0])) != null)
                    {
                        itmemax = PackageModel.Instance.GetItemNumById(int.Parse(itmeid[0]), true);
                    }
                    else
                    {
                        itmemax = 0;
                    }
                    // Compares the owned count with the count after the underscore; an item not in
                    // the package counts as 0.
                    if (itmemax < int.Parse(itmeid[1]))
                    {
                        AudioManager.Instance.PlayError();
                        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("Totem", "clbg"), null, null);
                        return;
                    }
                }
                // 2技能升级
                WWWForm skillvalues = new WWWForm();
                skillvalues.AddField("skillId", chooseSkill.id);
                //发送技能升级请求,请求发送成功后回调
                if (M6Main.Instance.GM)
                {
                    HTTP.JsonAct("?act=Skill.levelUp", skillvalues, (ret) =>
                    {
                        SetBuyOver(chooseSkill, 0);
                    });
                }
                else
                {
                    HTTP.JsonAct("?act=Skill.levelUp", skillvalues, (ret) =>
                     {
                         MartialController.Instance.CreateEffect("VFX/u_lvup", MartialController.Instance.View.gameObject, () =>
                          {
                              SetBuyOver(chooseSkill, 0);
                          });
                     });
                }
            }
        }
        //技能提升之后后的文本设置
        void SetBuyOver(SkillVO chooseSkill,int isPadded=0)
        {
            SkillVO skillInfo = StaticHttpData.Instance.GetSkill(chooseSkill.next_id);
            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<MartialItem>().SkillInfo = skillInfo;
            refreshSkill();

            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<MartialItem>().ClickSkill(isPadded);
            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                BringSkillList.transform.GetChild(i).GetComponent<MartialItem>().CheckNewIcon();
            }
        }

        /// <summary>
        /// 购买技能点
        /// </summary>
        void BuySkillPoint(SkillVO currentSkill)
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.SkillView_Skill, AnalySdkValue.SkillView_Skill_BuySkillPoint);
            WWWForm skillvalues = new WWWForm();
            skillvalues.AddField("skillId", currentSkill.id);
            HTTP.JsonAct("?act=User.buySpoints", skillvalues, (ret) =>
            {
                //回包进行武艺的战斗力刷新
                SetBuyOver(currentSkill, 0);
                //回包进行武将的升级
                if (M6Main.Instance.GM)
                {
                    SkillLevelUp();
                }
            });
        }
        #endregion
    }
}
