/*
 * Shows the reincarnation screen: the equipment the user wears with its level-scaled stats, the
 * attribute bonuses the next reincarnation stage grants, and the gold, experience and power that
 * stage requires. ShowView stores the stage config and the user's attributes, then SetButton,
 * ShowInfo and ShowPowerInfo fill the panel before Show displays it, so those three depend on the
 * fields set just before them. Several methods parse UserModel.Reincarnation as "stage_progress",
 * an integer stage and a long progress count joined by an underscore. A null stage config switches
 * the panel to its max-stage layout, with MAX and midmax shown and the bottom section hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Equipment;

namespace Galletor.Hunter.View.Attribute
{
    /// <summary>
    /// The public fields below are never assigned in this code and are used without null checks, so
    /// each must be set on the prefab before ShowView runs.
    /// </summary>
    [RequirePrefab("GUI/Attribute/ReincarnationView")]
    public class ReincarnationView : SceneBase
    {
        /// <summary>
        /// Parent whose children are reused as text rows, one per equipped item in dictionary
        /// order.
        /// </summary>
        public GameObject CurrentRein;
        /// <summary>
        /// Parent whose children are reused as text rows for the next stage's nonzero bonuses; up
        /// to nine rows can be written.
        /// </summary>
        public GameObject AfterRein;

        /// <summary>
        /// Exp and Gold show have/need and are colored by ShowPowerInfo; Power shows the stage's
        /// power requirement.
        /// </summary>
        public Text Exp;
        public Text Gold;
        public Text Power;
        /// <summary>
        /// Set to current progress divided by the stage's power requirement.
        /// </summary>
        public Slider process;
        public Button AddReincarnBtn;
        public Button ReincarnBtn;
        /// <summary>
        /// Config of the next reincarnation stage; null means no further stage and selects the
        /// max-stage layout in ShowInfo and ShowPowerInfo.
        /// </summary>
        private ReincarnationVo _rein;
        /// <summary>
        /// User base attributes added to the stage bonuses in ShowInfo; replaced by an empty UserVO
        /// when null.
        /// </summary>
        private UserVO _data;

        /// <summary>
        /// Progress line: the localized label followed by current/required power.
        /// </summary>
        public Text Txt_Progress;
        /// <summary>
        /// Shown by ShowInfo when there is no next stage.
        /// </summary>
        public Image MAX;
        public GameObject mid;
        public GameObject midmax;
        public GameObject Bottom;
        /// <summary>
        /// Shown in place of the CurrentRein rows when nothing is equipped.
        /// </summary>
        public GameObject Null;

        protected override void Awake()
        {
            base.Awake();
            // Static labels are localized once here; Bottom/Text gets the raw jszssm template,
            // which ShowPowerInfo replaces with a formatted copy whenever a stage config is
            // present.
            CachedTransform.Find("Mid/EXP/exp").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "dhexp");
            CachedTransform.Find("Mid/Gold/gold").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "dhgold");
            CachedTransform.Find("Mid/Power/power").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "dhpower");
            CachedTransform.Find("name/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "jszs");
            CachedTransform.Find("Bottom/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "jszssm");
            CachedTransform.Find("Image/Curr").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "dangqianshuxing");
            CachedTransform.Find("Image/After").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "xiajishuxing");
            CachedTransform.Find("Mid/AddReinBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-duihuanshenli");
            CachedTransform.Find("Bottom/ReinBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-zhuansheng");
        }

        public void ShowView(ReincarnationVo rein, UserVO data)
        {

            _rein = rein;
            _data = data;
            // Show is called last so the panel appears already filled.
            SetButton();
            ShowInfo();
            ShowPowerInfo();
            Show();
        }

        /// <summary>
        /// Enables both buttons when the user's level exactly equals the level the next stage
        /// requires, or when no config exists for that stage; otherwise both are disabled and drawn
        /// with the grey material and grey text. Example: Reincarnation "2_150" gives stage 3; if
        /// stage 3 needs level 80, a user at level 79 or 81 gets disabled buttons.
        /// </summary>
        public void SetButton()
        {
            Material mt = Resources.Load<Material>("Materials/Grey Material");
            // Next stage number; stays 1 when the user has no reincarnation record yet.
            int a = 1;
            if (Singleton<UserModel>.Instance.Reincarnation != null&&Singleton<UserModel>.Instance.Reincarnation !=string.Empty)
            {
                string[] b = Singleton<UserModel>.Instance.Reincarnation.Split('_');
                a = int.Parse(b[0]) + 1;
            }
            if (Singleton<StaticHttpData>.Instance.GetReincarnation(a) != null && Singleton<StaticHttpData>.Instance.GetReincarnation(a).level != Singleton<UserModel>.Instance.Level)
            {
                AddReincarnBtn.GetComponent<Button>().interactable = false;
                AddReincarnBtn.GetComponent<Image>().material = mt;
                AddReincarnBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);

                ReincarnBtn.GetComponent<Button>().interactable = false;
                ReincarnBtn.GetComponent<Image>().material = mt;
                ReincarnBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
            }
            else {
                AddReincarnBtn.GetComponent<Button>().interactable = true;
                // A null material makes the Image fall back to the default UI material, undoing
                // the grey look.
                AddReincarnBtn.GetComponent<Image>().material = null;
                AddReincarnBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);

                ReincarnBtn.GetComponent<Button>().interactable = true;
                ReincarnBtn.GetComponent<Image>().material = null;
                ReincarnBtn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
            }
        }

        /// <summary>
        /// Fills the current-equipment column and the next-stage column. Rows are existing children
        /// addressed by the counter i, so each parent needs at least as many children as rows
        /// written, or GetChild throws.
        /// </summary>
        public void ShowInfo()
        {

            int i = 0;
            if (_data == null)
            {
                _data = new UserVO();
            }
            // Equipped items keyed by slot, taken from the user's attribute info.
            Dictionary<EquipmentPart, PackageInfoVO> dic = ForgeController.Instance.getUserEquipList(Singleton<UserModel>.Instance.AttrUserInfoVO);
            if (dic.Count > 0)
            {
                foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                {
                    string str = GetEquipInfo(Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId),item.Value.level);
                    CurrentRein.transform.GetChild(i).gameObject.SetActive(true);
                    // The item's quality picks its name color from GodHeadController.qualityColor;
                    // the stat list follows after a space.
                    CurrentRein.transform.GetChild(i).gameObject.GetComponent<Text>().text = string.Format("<color={0}>{1}</color>", GodHeadController.qualityColor[item.Value.ItemVO.quality], item.Value.ItemVO.name) + " " + str;
                    i++;
                }
                Null.gameObject.SetActive(false);
            }
            else
            {
                for (int j = 0; j < CurrentRein.transform.childCount; j++)
                {
                    CurrentRein.transform.GetChild(j).gameObject.SetActive(false);
                }
                Null.gameObject.SetActive(true);
            }
            // The counter restarts so the bonus rows fill AfterRein from its first child.
            i = 0;
            if (_rein != null)
            {
                // Each nonzero bonus takes the next row, so zero bonuses leave no gap. A row reads
                // bonus+total, where total is the user's base value plus the summed raw equipment
                // stat: hp bonus 100, base 500 and equipment 50 show 100+550.
                if (_rein.hp != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "hp") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.hp, _data.hp + GetAllEquipAttriNum("hp"));
                    i++;
                }
                if (_rein.mp != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "mp") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.mp, _data.mp + GetAllEquipAttriNum("mp"));
                    i++;
                }
                if (_rein.attack != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "attack") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.attack, _data.attack + GetAllEquipAttriNum("attack"));
                    i++;
                }
                if (_rein.hit != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "hit") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.hit, _data.hit + GetAllEquipAttriNum("hit"));

                    i++;
                }
                if (_rein.dodge != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "dodge") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.dodge, _data.dodge + GetAllEquipAttriNum("dodge"));
                    i++;
                }
                if (_rein.crit != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "crit") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.crit, _data.crit + GetAllEquipAttriNum("crit"));
                    i++;
                }
                if (_rein.uncrit != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "uncrit") + string.Format("<color=#00FF00>{0}+{1}</color>", _rein.uncrit, _data.uncrit + GetAllEquipAttriNum("uncrit"));
                    i++;
                }
                // Holy stats show one combined number, bonus plus base, with no equipment term:
                // holyAttack 20 and base 30 show 50.
                if (_rein.holyAttack != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "holyAttack") + string.Format("<color=#00FF00>{0}</color>", (_rein.holyAttack + _data.holyAttack));
                    i++;
                }
                if (_rein.holyArmor != 0)
                {
                    AfterRein.transform.GetChild(i).gameObject.SetActive(true);
                    AfterRein.transform.GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "holyArmor") + string.Format("<color=#00FF00>{0}</color>", (_rein.holyArmor + _data.holyArmor));
                    i++;
                }
            }
            else
            {
                // No next stage: every bonus row is hidden and the MAX marker is shown.
                for (int j = 0; j < AfterRein.transform.childCount; j++)
                {
                    AfterRein.transform.GetChild(j).gameObject.SetActive(false);
                }
                MAX.gameObject.SetActive(true);           
            }
        }

        /// <summary>
        /// Builds a space-separated list of each positive stat in the equipment config, each raised
        /// by 10% per item level and truncated to an int: attack 25 at level 3 adds (int)7.5 = 7
        /// and shows 32. Returns an empty string when no stat is positive.
        /// </summary>
        private string GetEquipInfo(EquipVO info,int level)
        {
            string attri = string.Empty;
            int num;
            if (info.hp > 0)
            {
                num = (int)(info.hp * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "hp") + ":" + (info.hp + num) + " ";
            }
            if (info.mp > 0)
            {
                num = (int)(info.mp * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "mp") + ":" + (info.mp + num) + " ";
            }
            if (info.attack > 0)
            {
                num = (int)(info.attack * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "attack") + ":" + (info.attack + num) + " ";
            }
            if (info.armor > 0)
            {
                num = (int)(info.armor * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "armor") + ":" + (info.armor + num) + " ";
            }
            if (info.hit > 0)
            {
                num = (int)(info.hit * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "hit") + ":" + (info.hit + num) + " ";
            }
            if (info.dodge > 0)
            {
                num = (int)(info.dodge * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "dodge") + ":" + (info.dodge + num) + " ";
            }
            if (info.crit > 0)
            {
                num = (int)(info.crit * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "crit") + ":" + (info.crit + num) + " ";
            }
            if (info.uncrit > 0)
            {
                num = (int)(info.uncrit * level * 0.1);
                attri = attri + Singleton<LanguageSystem>.Instance.getText("common", "uncrit") + ":" + (info.uncrit + num) + " ";
            }
            // Drops the trailing space left by the last entry.
            if (attri.Length > 0)
            {
                attri = attri.Substring(0,attri.Length-1);
            }
            return attri;
        }

        /// <summary>
        /// Sums one raw stat over all equipped items, without the per-level bonus GetEquipInfo
        /// applies, skipping items that have no equipment config. The equipment list is fetched
        /// again on every call; an unknown stat name or an empty list gives 0.
        /// </summary>
        private int GetAllEquipAttriNum(string attri)
        {
            Dictionary<EquipmentPart, PackageInfoVO> dic = ForgeController.Instance.getUserEquipList(Singleton<UserModel>.Instance.AttrUserInfoVO);
            int num = 0;
            if (dic.Count > 0)
            {
                switch (attri)
                {
                    case "hp":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).hp;
                            }
                        }
                        break;
                    case "mp":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).mp;
                            }
                        }
                        break;
                    case "attack":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).attack;
                            }
                        }
                        break;
                    case "hit":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).hit;
                            }
                        }
                        break;
                    case "dodge":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).dodge;
                            }
                        }
                        break;
                    case "crit":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).crit;
                            }
                        }
                        break;
                    case "uncrit":
                        foreach (KeyValuePair<EquipmentPart, PackageInfoVO> item in dic)
                        {
                            if (Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId) != null)
                            {
                                num += Singleton<StaticHttpData>.Instance.GetEquip(item.Value.itemId).uncrit;
                            }
                        }
                        break;
                }
                return num;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Fills the cost and power section from the stored stage config. Gold and experience turn
        /// green only when the user has strictly more than required, so an exact match shows red:
        /// gold 500 against cop_num 500 is red.
        /// </summary>
        public void ShowPowerInfo()
        {
            if (_rein != null)
            {
                if (Singleton<UserModel>.Instance.Gold > _rein.cop_num)
                {
                    Gold.color = Color.green;
                }
                else {
                    Gold.color = Color.red;
                }
                Gold.text = Singleton<UserModel>.Instance.Gold + "/" + _rein.cop_num;

                if (Singleton<UserModel>.Instance.Exp > _rein.role_exp)
                {
                    Exp.color = Color.green;
                }
                else {
                    Exp.color = Color.red;
                }
                Exp.text = Singleton<UserModel>.Instance.Exp + "/" + _rein.role_exp;

                if (Singleton<UserModel>.Instance.Reincarnation != null && Singleton<UserModel>.Instance.Reincarnation != string.Empty)
                {
                    string[] reinarr = Singleton<UserModel>.Instance.Reincarnation.Split('_');
                    Power.text = _rein.power.ToString();
                    // Progress fraction of the stage's power: "2_150" with power 600 gives 0.25.
                    process.value = (float)long.Parse(reinarr[1]) / (float)_rein.power;
                    Txt_Progress.text = string.Format(Singleton<LanguageSystem>.Instance.getText("ReincarnationView","sl") + " <color=#00ff00>{0}<color={1}>/{2}</color></color>", long.Parse(reinarr[1]), "#F6D000", _rein.power);
                    // The jszssm template receives the current stage, the next stage's required
                    // level, the next stage number and that level again; at stage 0 the else
                    // branch's GetReincarnation(1) is the same lookup as stage+1.
                    if (int.Parse(reinarr[0]) != 0)
                    {
                        CachedTransform.Find("Bottom/Text").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "jszssm"), int.Parse(reinarr[0]), Singleton<StaticHttpData>.Instance.GetReincarnation(int.Parse(reinarr[0])+1).level, int.Parse(reinarr[0]) + 1, Singleton<StaticHttpData>.Instance.GetReincarnation(int.Parse(reinarr[0]) + 1).level);
                    }
                    else
                    {
                        CachedTransform.Find("Bottom/Text").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "jszssm"), int.Parse(reinarr[0]), Singleton<StaticHttpData>.Instance.GetReincarnation(1).level, int.Parse(reinarr[0]) + 1, Singleton<StaticHttpData>.Instance.GetReincarnation(int.Parse(reinarr[0]) + 1).level);
                    }
                }
                else
                {
                    // No reincarnation record: progress shows as zero and the text describes
                    // moving from stage 0 to stage 1 using stage 1's level.
                    Power.text = _rein.power.ToString();
                    process.value = 0;
                    Txt_Progress.text = Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "sl") + "<color=#00ff00>0</color>";
                    CachedTransform.Find("Bottom/Text").GetComponent<Text>().text = string.Format(Singleton<LanguageSystem>.Instance.getText("ReincarnationView", "jszssm"), 0, Singleton<StaticHttpData>.Instance.GetReincarnation(1).level, 1, Singleton<StaticHttpData>.Instance.GetReincarnation(1).level);
                }
            }
            else
            {
                // No next stage: the cost section is swapped for its max-stage counterpart and the
                // reincarnation controls are hidden.
                mid.gameObject.SetActive(false);
                midmax.gameObject.SetActive(true);
                Bottom.gameObject.SetActive(false);
                
            }
        }
    }
}
