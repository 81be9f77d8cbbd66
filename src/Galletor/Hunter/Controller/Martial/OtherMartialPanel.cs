/*
 * Fills a five-slot skill bar from the user's skill ids and switches between a detail view for the
 * chosen skill and a list of skills that are not equipped. SetSkill sorts UserModel skills into
 * type-1 skills for the bar and everything else into UserModel.Instance.Totems, binds each slot's
 * MartialItem to this panel, and then clicks slot 0. MartialStatePanel and SetMartialList both
 * take a slot index and a SkillVO and record them in chooseBringSkill and chooseskillId. They show
 * martialState and ChooseMartial in opposite states, so only one of the two views is visible at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Martial
{
    public class OtherMartialPanel : UnityEngine.MonoBehaviour
    {
        public UnityEngine.GameObject BringSkillList;
        public UnityEngine.GameObject martialState;
        public UnityEngine.GameObject ChooseMartial;
        public UnityEngine.GameObject LockMartial;
        public UnityEngine.GameObject NoEquipSkillGrid;
        UnityEngine.GameObject go;
        int chooseBringSkill;
        int chooseskillId;
        int pointNum;
        int recoverTime;
        int maxPoint;
        int skill_point_recover_time;
        List<int> noEquipSkillsListone;
        List<int> noEquipSkillsList;

        Timer TimerSpan;

        /// <summary>
        /// 技能
        /// </summary>
        List<int> skilla = new List<int>();

        public void SetotherNUllMartial()
        {
            martialState.gameObject.SetActive(false);
        }

		public void ShowOtherPlayerMartial(UnityEngine.Transform parent) {
        }

        public void ShowMartial(UnityEngine.Transform parent)
        {
        }

        void Awake()
        {
            go = this.gameObject;
        }

        void Update()
        {

        }

        //设置技能
        public void SetSkill()
        {
            // Both collections are cleared first, so calling SetSkill again rebuilds them instead
            // of appending duplicates.
            UserModel.Instance.Totems.Clear();
            skilla.Clear();

            martialState.gameObject.SetActive(true);
            ChooseMartial.gameObject.SetActive(false);

            for (int i = 0; i < UserModel.Instance.Skills.Length; i++)
            {
                // An id goes to the bar only if the static table knows it and its type is 1; any
                // other id, including one the table returns null for, is added to Totems. For
                // example, with ids {11, 12, 13} where only 12 has type 1, skilla holds 12 and
                // Totems holds 11 and 13.
                if (StaticHttpData.GetInstance().GetSkill(UserModel.Instance.Skills[i]) != null
                    && StaticHttpData.GetInstance().GetSkill(UserModel.Instance.Skills[i]).type == 1)
                {
                    skilla.Add(UserModel.Instance.Skills[i]);
                }
                else
                {
                    UserModel.Instance.Totems.Add(UserModel.Instance.Skills[i]);
                }
            }

            List<SkillVO> listSkill = skilla.Select(skillId => StaticHttpData.GetInstance().GetSkill(skillId)).Where(skill => skill != null).ToList();
            // The bar's children are looked up by the names "0" to "4". With three skills, slots
            // 0–2 get state 1 and their SkillVO, slots 3–4 get state 0 and null, and any skill
            // after the fifth gets no slot.
            for (int i = 0; i < 5; i++)
            {
                UnityEngine.GameObject skillObj = BringSkillList.transform.Find(i.ToString()).gameObject;
                if (i < listSkill.Count)
                {
                    skillObj.GetComponent<MartialItem>().SetOtherMartialItem(this, i, 1, listSkill[i]);
                }
                else
                {
                    skillObj.GetComponent<MartialItem>().SetOtherMartialItem(this, i, 0, null);
                }

                // Slot 0 is the default selection. chooseskillId falls to 0 when the bar is empty,
                // and then the slot's own ClickSkill(0, false) is invoked.
                if (i == 0)
                {
                    chooseBringSkill = i;
                    if (listSkill.Count > 0)
                    {
                        chooseskillId = listSkill[0].id;
                    }
                    else
                    {
                        chooseskillId = 0;
                    }
                    skillObj.GetComponent<MartialItem>().ClickSkill(0, false);
                }
            }
        }

        //技能面板
        public void MartialStatePanel(SkillVO ChooseSkillVo, int chooseSkill, int isPadded = 0, bool IsOthers = false)
        {
            martialState.SetActive(true);
            ChooseMartial.SetActive(false);
            // "Line" is a sibling of ChooseMartial under the same parent; it is shown only
            // together with the list view in SetMartialList.
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(false);
            LockMartial.SetActive(false);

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

            // Clears the "choose" marker on every bar child except the selected slot, whose marker
            // is left as it is.
            for (int i = 0; i < BringSkillList.transform.childCount; i++)
            {
                if (i != chooseBringSkill)
                {
                    BringSkillList.transform.GetChild(i).Find("choose").gameObject.SetActive(false);
                }
            }

            bool isPadded2 = false;

            // From here on ChooseSkillVo must be non-null, because its name, quality and
            // description are read directly; the name colour is looked up in
            // MartialController.skillQuality by the skill's quality.
            var martialName = go.transform.Find("martialState/TopInfo/martialName").GetComponent<UnityEngine.UI.Text>();
            martialName.text = ChooseSkillVo.GetName;
            martialName.color = MartialController.skillQuality[ChooseSkillVo.GetQuality];

            if (isPadded2)
            {
                martialName.text += LanguageSystem.Instance.getText("MartialDetail", "wjs");
            }

            var desText = go.transform.Find("martialState/detailText").GetComponent<UnityEngine.UI.Text>();
            string desStr = string.Empty;
            if (isPadded2)  //未解锁
            {
                desStr += LanguageSystem.Instance.getText("MartialDetail", "jnsm") + ChooseSkillVo.GetDesc + "</color>\n";
            }
            else if (!isPadded2)
            {
                desStr += LanguageSystem.Instance.getText("MartialDetail", "sm") + ChooseSkillVo.GetDesc + "\n";
                // A non-zero next_id means there is a next level, and that level's description is
                // appended; otherwise the max-level text is appended.
                if (ChooseSkillVo.next_id != 0)
                {
                    desStr += LanguageSystem.Instance.getText("MartialDetail", "xjxg") + StaticHttpData.GetInstance().GetSkill(ChooseSkillVo.next_id).GetDesc + "\n";
                }
                else
                {
                    desStr += LanguageSystem.Instance.getText("MartialDetail", "ymj");
                }
            }

            string swichwz;
            if (!isPadded2)
            {
                //是否已经解锁技能(槽位解锁)
                if (ChooseSkillVo.next_id != 0 && StaticHttpData.GetInstance().GetSkill(ChooseSkillVo.next_id).unlock <= UserModel.Instance.Level)
                {
                    swichwz = "lime";
                }
                else
                {
                    swichwz = "red";
                }

                //是否满足下一技能解锁条件("等级"解锁)
                if (ChooseSkillVo.next_id != 0)
                {
                    // swichwz is concatenated between two fetched language strings, so the colour
                    // name sits inside that localized text, followed by the next level's unlock
                    // value.
                    desStr += LanguageSystem.Instance.getText("MartialDetail", "xydj") + swichwz + LanguageSystem.Instance.getText("MartialDetail", "xydjj")
                        + StaticHttpData.GetInstance().GetSkill(ChooseSkillVo.next_id).unlock + LanguageSystem.Instance.getText("MartialDetail", "ji");
                }
                else
                {
                    desStr += LanguageSystem.Instance.getText("MartialDetail", "yddj");
                }

                //兵法点数满足满足升级所需(升级)
                if (ChooseSkillVo.levelup_misc > pointNum)
                {
                    swichwz = "red";
                }
                else
                {
                    swichwz = "lime";
                }
            }
            else
            {
                desStr += "\n" + LanguageSystem.Instance.getText("MartialDetail", "jsdj") + ChooseSkillVo.unlock + LanguageSystem.Instance.getText("MartialDetail", "j");
            }
            desText.text = desStr;
        }

        //技能列表
        public void SetMartialList(int chooseSkill, SkillVO skillInfo)
        {
            martialState.gameObject.SetActive(false);
            ChooseMartial.gameObject.SetActive(true);
            ChooseMartial.transform.parent.Find("Line").gameObject.SetActive(true);
            // Only the previously selected slot's marker is cleared; chooseBringSkill itself is
            // not changed here.
            if (chooseBringSkill != chooseSkill)
            {
                BringSkillList.transform.GetChild(chooseBringSkill).Find("choose").gameObject.SetActive(false);
            }
            if (skillInfo != null)
            {
                chooseskillId = skillInfo.id;
            }
            else
            {
                chooseskillId = 0;
            }

            // The grid is emptied before it is rebuilt, so repeated calls don't stack items.
            DisplayUtils.DestoryAllChildren(NoEquipSkillGrid.transform);

            //待装备技能
            if (noEquipSkillsList != null)
            {
                // Creates one MartialItem per id with slot index 0 and state 2, skipping ids the
                // static table doesn't know. Nothing is added while the list is null.
                for (int i = 0; i < noEquipSkillsList.Count; i++)
                {
                    SkillVO skillVo = StaticHttpData.GetInstance().GetSkill(noEquipSkillsList[i]);
                    if (skillVo != null)
                    {
                        var o = DisplayUtils.CreateUiToParent("GUI/Martial/MartialItem", NoEquipSkillGrid.transform);
                        o.GetComponent<MartialItem>().SetOtherMartialItem(this, 0, 2, skillVo);
                    }
                }
            }
        }
    }
}
