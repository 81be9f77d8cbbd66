/*
 * Drives a panel of seven totem skill slots: it shows each slot's skill, explains the selected
 * one, and lets the player upgrade or mount it through server requests. Init builds the slots from
 * the user's owned skills through GetTotemsList, which keeps the highest owned id per slot in a
 * static array. Clicking a slot leads to MartialStatePanel, which fills in the text and cost and
 * binds the action button to SkillLevelUp. SkillLevelUp checks gold and materials, then sends
 * either Skill.levelUp or Skill.mountSkill. The replies either refresh one slot through SetBuyOver
 * or rebuild all slots through Init. The field chooseBringSkill, the selected slot index, is
 * shared by all of these methods and is read again when each server reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System; //用于Action
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Action = System.Action;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using System.Linq;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Props;
using LitJson;
using Galletor.Hunter.Controller.Common;

namespace Galletor.Hunter.View.Martial
{
    /// <summary>
    /// UI component for the totem slots. Awake must run before Init or GetTotemsList, because it
    /// creates the Tuteng array they read.
    /// </summary>
    public class TotemDetail : MonoBehaviour
    {
        //武技
        private static int[] Tuteng; //存储各个图腾技能
        public Text LastPointText; //剩余技能点  
        public GameObject TotemsState; //武技状态界面
        public GameObject ChooseMartial; //装备武技模式选择界面
        public GameObject LockMartial; //技能锊的详细信息界面
        public GameObject NoEquipSkillGrid; //未装备过的技能技能列表
        public Button Btn_Unload; //卸下装备按钮

        /// <summary>
        /// Index of the selected child under BringSkillList, from 0 to 6. The mount request also
        /// uses it to compute the server slot index.
        /// </summary>
        private int chooseBringSkill; //选中带出武技设置的类型

        /// <summary>
        /// Root object under which MartialStatePanel looks up TotemsState/TopInfo/martialName and
        /// TotemsState/detailText.
        /// </summary>
        public GameObject go;
        //带出武功
        public GameObject BringSkillList;

        // 技能
        private int[] totemlist;
        private List<int> totos;
        //强化
        public GameObject UseInfo; //使用信息
        /// <summary>
        /// Icon object that SetStroneInfo fills with the upgrade material and its required count.
        /// </summary>
        public GameObject Strone;
        public void Awake()
        {
            //各种语言设定。
            transform.Find("TotemsState/GameObject/price").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Totem", "xhjb");
            // Each lookup uses a fixed child path, so renaming these objects in the prefab breaks
            // Awake.
            transform.Find("LastPointText/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Totem", "hqtj");
            transform.Find("ChooseMartial/martialUnloadBtn/name").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_xiexia");

            // Each Awake replaces the static array, so the per-slot maxima start again from the
            // base ids.
            Tuteng = new int[7];
            for(int i=0;i<7;i++)
            {
                // Base id for slot i. Slot 0 is 73200 and slot 6 is 74400, and each base falls in
                // the id band of hundreds (732, 734 … 744) that GetTotemsList checks for that
                // slot.
                Tuteng[i] = 73200 + i * 200;
            }

        }
        void Start()
        {
        }


        void Update()
        {
        }

        public void Init(int number = 0)  // 初始化
        {

            // Init always returns the panel to the detail view, not the equip-choice view.
            TotemsState.gameObject.SetActive(true);
            ChooseMartial.gameObject.SetActive(false);
            // The returned array is the static Tuteng itself, not a copy, so totemlist and Tuteng
            // always hold the same values.
            totemlist = GetTotemsList(Singleton<UserModel>.Instance.Totems);
            List<SkillVO> a;
            if (totemlist != null)
            {
                // Maps each slot id to its static SkillVO and drops ids that have no entry, so
                // list a can be shorter than seven.
                a = totemlist.Select(skillId =>
                {
                    SkillVO skill = Singleton<StaticHttpData>.Instance.GetSkill(skillId);
                    return skill;
                }).Where(skill => skill != null).ToList();
            }
            else
            {
                a = null;
            }
            for (int i = 0; i < 7; i++)
            {
                GameObject GO = BringSkillList.transform.Find(i.ToString()).gameObject;
                // An owned skill is passed with state 1. A slot that only holds its base id, which
                // the user does not own, gets state 0.
                if (Singleton<UserModel>.Instance.Totems.Contains(totemlist[i]))
                {
                    GO.GetComponent<TotemItem>().SetTotemItem(this, i, 1, a[i]);
                }
                else
                {
                    GO.GetComponent<TotemItem>().SetTotemItem(this, i, 0, a[i]);
                }
                // Only the slot matching number is selected and clicked. The default 0 selects the
                // first slot, and Init(chooseBringSkill) after a mount keeps the current one.
                if (i == number)
                {
                    chooseBringSkill = i;
                    GO.GetComponent<TotemItem>().ClickSkill(0);
                }
            }

            // Asks the martial view to refresh the counts that come from the server after the
            // slots are redrawn.
            MartialController.Instance.View.OnRefreshOfSeverData();  //初始化碎片数目。
        }

        public void CloseChoose()
        {

            // Clears the highlight on every slot. It assumes each child has a "choose" object.
            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                BringSkillList.transform.GetChild(i).Find("choose").gameObject.SetActive(false);
            }

        }

        //取得选择类型的图腾组
        public int[] GetTotemsList(List<int> Totems)
        {
            // A null list leaves Tuteng unchanged, so the method returns the base ids or the
            // maxima from earlier calls.
            if (Totems != null)
            {
                foreach (var skillId in Totems)
                {
                    // Integer division picks out the band. For example, 73205 / 100 = 732, which
                    // is larger than 73200, so slot 0 becomes 73205. A later 73203 would not
                    // replace it.
                    if (skillId / 100 == 732)
                    {
                        if (skillId > Tuteng[0])
                        {
                            Tuteng[0] = skillId;
                        }
                    }
                    if (skillId / 100 == 734)
                    {
                        if (skillId > Tuteng[1])
                        {
                            Tuteng[1] = skillId;
                        }
                    }
                    if (skillId / 100 == 736)
                    {
                        if (skillId > Tuteng[2])
                        {
                            Tuteng[2] = skillId;
                        }
                    }
                    if (skillId / 100 == 738)
                    {
                        if (skillId > Tuteng[3])
                        {
                            Tuteng[3] = skillId;
                        }
                    }
                    if (skillId / 100 == 740)
                    {
                        if (skillId > Tuteng[4])
                        {
                            Tuteng[4] = skillId;
                        }
                    }
                    if (skillId / 100 == 742)
                    {
                        if (skillId > Tuteng[5])
                        {
                            Tuteng[5] = skillId;
                        }
                    }
                    if (skillId / 100 == 744)
                    {
                        if (skillId > Tuteng[6])
                        {
                            Tuteng[6] = skillId;
                        }
                    }
                }
            }

            // Values only ever rise between Awake calls, because the array is static and updated
            // in place.
            return Tuteng;
        }

        public void MartialStatePanel(SkillVO ChooseSkillVo, int chooseSkill, int isPadded = 0)   // 显示武技详细信息
        {
            TotemsState.SetActive(true);
            ChooseMartial.gameObject.SetActive(false);
            // Hides the separator that SetMartialList shows for the choice view.
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(false);
            LockMartial.gameObject.SetActive(false);

            //关闭选择的出灰色
            if (chooseBringSkill != chooseSkill)
            {
                // Removes the highlight from the previous slot before the new index is stored.
                // Reselecting the same slot leaves its highlight alone.
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
                chooseBringSkill = chooseSkill;//记录下来选择编号
            }


            // A skill counts as locked when its unlock level is above the user's current level.
            bool lockSkill = ChooseSkillVo.unlock > Singleton<UserModel>.Instance.Level;
            //等级物品显示。
            Text name = go.transform.Find("TotemsState/TopInfo/martialName").GetComponent<Text>();
            name.text = ChooseSkillVo.GetName;
            // The quality value indexes MartialController.skillQuality to pick the name colour.
            name.color = MartialController.skillQuality[ChooseSkillVo.GetQuality];
            if (lockSkill)
            {
                name.text += Singleton<LanguageSystem>.Instance.getText("MartialDetail", "wjs");
            }


            //详细文字
            Text detailText = go.transform.Find("TotemsState/detailText").GetComponent<Text>();
            string text = string.Empty;
            if (lockSkill)
            {
                // The closing color tag pairs with markup that comes from the localized
                // totemExplain text.
                text += Singleton<LanguageSystem>.Instance.getText("Totem", "totemExplain") + ChooseSkillVo.GetDesc + "</color>" + "\n";
            }
            else if (!lockSkill)
            {
                text += (Singleton<LanguageSystem>.Instance.getText("Totem", "sm") + ChooseSkillVo.GetDesc + "\n");//技能描述
                // A next_id of 0 means the skill has no further level. The static table is then
                // queried only when a next skill exists.
                if (ChooseSkillVo.next_id != 0)
                {
                    text += Singleton<LanguageSystem>.Instance.getText("Totem", "totemnextlevel") + Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).GetDesc + "\n";
                }
                else
                {
                    text += Singleton<LanguageSystem>.Instance.getText("Totem", "ymj") + "\n";
                }

            }

            string color;
            if (!lockSkill)
            {
                //根据是否有下一技能的解锁等级
                if (ChooseSkillVo.next_id == 0 || Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).unlock > Singleton<UserModel>.Instance.Level)
                {
                    color = "red";
                }
                else
                {
                    color = "lime";
                }
                if (ChooseSkillVo.next_id != 0)
                {
                    text += (Singleton<LanguageSystem>.Instance.getText("Totem", "xydj") + color + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "xydjj") + Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.next_id).unlock + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "ji"));
                }
                else
                {
                    text += Singleton<LanguageSystem>.Instance.getText("Totem", "yddj");
                }


            }
            else
            {
                // Shown only for a locked skill, and gives the level at which it unlocks.
                text += (Singleton<LanguageSystem>.Instance.getText("MartialDetail", "jsdj") + ChooseSkillVo.unlock + Singleton<LanguageSystem>.Instance.getText("MartialDetail", "j"));
            }
            //物品名称 数量
            var list = ChooseSkillVo.item_num.Split('_');
            long num;
            if (Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(list[0])) != null)
            {
                num = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(list[0]), true);
            }
            else
            {
                num = 0;
            }

            // The cost panels appear only when an upgrade target exists. At max level both are
            // hidden.
            if (ChooseSkillVo.next_id != 0)
            {


                UseInfo.gameObject.SetActive(true);
                Strone.gameObject.SetActive(true);

                string color1;
                int Num = int.Parse(list[1]);
                ItemVO Info = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(list[0]));
                long Have_Num = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(list[0]), true);
                // For example, with 3 owned and 5 needed, the text shows "3/5" in red. With 5 or
                // more owned it shows in green.
                if (Have_Num >= Num)
                {
                    color1 = "#57F10B";
                }
                else
                {
                    color1 = "#E41401";
                }
                UseInfo.transform.Find("material/materialText").GetComponent<Text>().text = string.Format("{0}\t<color={1}>{2}/{3}</color>", Singleton<StaticHttpData>.Instance.GetItem(int.Parse(list[0])).name, color1, Have_Num, Num);
                // The gold cost is read from the static skill entry with the same id, and is
                // coloured orange when the user's gold covers it.
                int Price = Singleton<StaticHttpData>.Instance.GetSkill(ChooseSkillVo.id).levelup_gold;
                string color2;
                if (Price <= Singleton<UserModel>.Instance.Gold) color2 = "#FF7800";
                else color2 = "#E41401";
                UseInfo.transform.Find("price/priceText").GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", color2, Price);
                // The icon shows the required amount, list[1], not the amount the user holds.
                SetStroneInfo(Strone, Singleton<StaticHttpData>.Instance.GetItem(int.Parse(list[0])), int.Parse(list[1]));



            }
            else
            {
                UseInfo.gameObject.SetActive(false);
                Strone.gameObject.SetActive(false);
            }
            detailText.text = text;


            // The action button is rebound only when the shown skill is one of the seven slot ids.
            // For any other skill the button keeps its earlier binding.
            foreach (var skill in totemlist)
            {
                if (skill == ChooseSkillVo.id)
                {
                    if (Singleton<UserModel>.Instance.Totems.Contains(ChooseSkillVo.id))
                    {

                        var img = ResourceManager.GetPath(false, true, "Martial/zi-shengji");
                        transform.gameObject.transform.Find("TotemsState/martialUpBtn/name").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-shengji");

                        if (ChooseSkillVo.next_id != 0)
                        {
                            // A fresh ButtonClickedEvent replaces onClick, so earlier listeners
                            // are discarded and repeated calls do not stack upgrade handlers.
                            Button.ButtonClickedEvent buttonClickedEvent = new Button.ButtonClickedEvent();
                            buttonClickedEvent.AddListener(delegate () { SkillLevelUp(1); });
                            transform.gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().onClick = buttonClickedEvent;
                            transform.gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().interactable = true;
                        }
                        else
                        {
                            // An owned skill at max level leaves the upgrade button shown but not
                            // interactable.
                            transform.gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().interactable = false;
                        }
                    }
                    else
                    {
                        // A slot skill the user does not own gets the mount action (mode 2)
                        // instead of upgrade (mode 1).
                        transform.gameObject.transform.Find("TotemsState/martialUpBtn/name").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-chongmai");

                        Button.ButtonClickedEvent buttonClickedEvent = new Button.ButtonClickedEvent();
                        buttonClickedEvent.AddListener(delegate () { SkillLevelUp(2); });
                        transform.gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().onClick = buttonClickedEvent;
                        transform.gameObject.transform.Find("TotemsState/martialUpBtn").GetComponent<Button>().interactable = true;
                    }
                }
            }
        }

        private void SkillLevelUp(int i)
        {
            // Any effect still playing is destroyed first, so a new level-up effect does not
            // overlap it.
            if (MartialController.Instance.isShowEffect == true) //判断是否在播放动画，是则销毁动画。
            {
                MartialController.Instance.DestoryEffect();   //销毁特效
            }

            AudioManager.Instance.PlayClick();   //播放按键音效
                                                 //获得带出数组里面的当前位置的技能
            SkillVO chooseSkill = BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<TotemItem>().SkillInfo;  //获取选中的技能的信息

            SkillVO ntSkill = Singleton<StaticHttpData>.Instance.GetSkill(chooseSkill.next_id);  //通过下一技能的Id获取下一技能的信息

            // Both modes check gold and material before any request is sent, and they use the
            // current skill's levelup_gold and item_num.
            if (chooseSkill.levelup_gold > Singleton<UserModel>.Instance.Gold)   //武技强化金币判断
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MartialDetail", "zzmq"));  //提示金币不足。
                return;
            }

            string[] list = chooseSkill.item_num.Split('_');   //升级消耗的物品和比例
            long num;
            // An item missing from the package counts as 0 owned, so the material check then fails
            // whenever any amount is required.
            if (Singleton<PackageModel>.Instance.GetItemByItemId(int.Parse(list[0])) != null)
            {
                num = Singleton<PackageModel>.Instance.GetItemNumById(int.Parse(list[0]), true);  //背包里持有的物品数
            }
            else
            {
                num = 0;
            }
            if (num < int.Parse(list[1]))
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("Totem", "clbg"));
                return;
            }


            if (i == 1)
            {
                Debug.Log("打印技能升级");
                WWWForm w = new WWWForm();
                w.AddField("skillId", chooseSkill.id);
                // The level-up reply is handled inside the effect's completion callback. The
                // package update and the slot refresh happen only after the u_lvup effect
                // finishes.
                HTTP.JsonAct("?act=Skill.levelUp", w, (ret) =>
                {
                    //判断获取或者消耗，跟新背包。
                    MartialController.Instance.CreateEffect("VFX/u_lvup", MartialController.Instance.View.gameObject, () =>
                    {
                        //这就是回调内容。
                        //事件：升级UI特效。
                        Debug.Log(ret.data.ToJson());
                        // The package is changed only when the server reply contains a
                        // packageChange object.
                        if (ret.Data.Contains("packageChange"))
                        {
                            PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                            Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                        }
                        // SetBuyOver reads chooseBringSkill when it runs, so it refreshes
                        // whichever slot is selected at that moment.
                        SetBuyOver(chooseSkill);  //刷新某个武技状态和消耗，
                    });


                });


            }

            if (i == 2)
            {
                WWWForm w = new WWWForm();
                //图腾位置
                w.AddField("index", chooseBringSkill + 15);
                print(chooseBringSkill);
                w.AddField("skillId", chooseSkill.id);
                HTTP.JsonAct("?act=Skill.mountSkill", w, (ret) =>
                {
                    if (ret.Data.Contains("packageChange"))
                    {
                        print(ret.Data.ToJson());
                        PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                        Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                    }

                    //获取技能GameObject
                    GameObject GO = BringSkillList.transform.Find(chooseBringSkill.ToString()).gameObject;
                    // The local Totems list is updated so that the following Init shows this slot
                    // as owned without reloading user data.
                    Singleton<UserModel>.Instance.Totems.Add(chooseSkill.id);
                    Debug.Log("SADHOAWIYHEDWAOE" + chooseSkill.id);

                    foreach (var choose in Singleton<UserModel>.Instance.Totems)
                    {
                        Debug.Log("UGHAIUHDIWA" + choose);
                    }
                    //装备图腾武技
                    Init(chooseBringSkill);   //刷新武技在位界面显示的武技
                });
            }
            // These red-dot updates are called right after the request is issued, not from inside
            // the reply callbacks. They are also skipped when an early return above stops the
            // method.
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Martial_TotemBtn.ToString(), MartialController.Instance.ValidateShowTotem());//图腾图标小红点
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), MartialController.Instance.ValidateShowHUDSkill());//武技图标小红点
        }

        #region 强化信息

        //设置物品
        private void SetStroneInfo(GameObject IconGO, ItemVO Info, int num)
        {

            Image Icon = IconGO.transform.Find("Image").GetComponent<Image>();
            // An icon value of "0" falls back to the fixed item_1 sprite. Any other value is
            // loaded from icon/ plus that value.
            if (Info.icon == "0")
            {
                //图第1张
                Icon.overrideSprite = ResourcesUtil.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                var url = "icon/" + Info.icon;
                Icon.overrideSprite = ResourcesUtil.Load(url, typeof(Sprite)) as Sprite;
            }
            // The sprite is shown at native size, and the anchors are then centred so the icon
            // sits in the middle of its frame.
            Icon.SetNativeSize();
            Icon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            Icon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            Text Level = IconGO.transform.Find("Level").GetComponent<Text>();

            Level.text = string.Format("x{0}", num);

            // Quality values 0 to 5 choose a frame sprite. Any other value leaves the frame as it
            // was.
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
            // The tips dialog gets a temporary package entry whose count is the required amount,
            // not the amount held.
            PackageInfoVO tmp = new PackageInfoVO();
            tmp.itemId = Info.itemId;
            tmp.num = num;
            // Old listeners are removed first, because this method runs every time a different
            // skill is shown.
            IconGO.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            IconGO.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                DialogSystem.Instance.ShowItemTipsDialog(tmp, null, PropsController.PropsButton.NullBtn);
            });

        }

        #endregion


        public void SetMartialList(int chooseSkill, SkillVO skillInfo)
        {
            // Switches to the equip-choice view, which is the reverse of the panel toggles in
            // MartialStatePanel.
            TotemsState.gameObject.SetActive(false);
            ChooseMartial.gameObject.SetActive(true);
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(true);
            if (chooseBringSkill != chooseSkill)
            {
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
                chooseBringSkill = chooseSkill;//记录下来选择编号
            }
            // The unload button is offered only when the slot already holds a skill.
            if (skillInfo != null)
            {
                Btn_Unload.gameObject.SetActive(true);
            }
            else
            {
                Btn_Unload.gameObject.SetActive(false);
            }
            // Empties the unequipped-skill grid. Nothing in this method fills it again.
            DisplayUtils.DestoryAllChildren(NoEquipSkillGrid.transform);
        }

        void SetBuyOver(SkillVO chooseSkill, int isPadded = 0)
        {
            //设定下一个技能VO
            SkillVO ntSkill = Singleton<StaticHttpData>.Instance.GetSkill(chooseSkill.next_id);
            //设定技能VO
            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<TotemItem>().SkillInfo = ntSkill;

            //刷新技能
            refreshSkill();
            //显示右侧武技信息
            BringSkillList.transform.GetChild(chooseBringSkill).GetComponent<TotemItem>().ClickSkill(isPadded);

            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                // Every slot rechecks its new-icon marker, because gold and materials have just
                // been spent and may affect other slots.
                BringSkillList.transform.GetChild(i).GetComponent<TotemItem>().CheckNewIcon();
            }
        }


        private void refreshSkill()
        {
            GameObject GO = BringSkillList.transform.GetChild(chooseBringSkill).gameObject;
            SkillVO skill = GO.GetComponent<TotemItem>().SkillInfo;
            // State 1 is always passed, because this path only follows an upgrade of a skill the
            // user already owns.
            GO.GetComponent<TotemItem>().SetTotemItem(this, chooseBringSkill, 1, skill);
        }


    }
}
