/*
 * Fills a battle-defeat dialog with six development shortcuts, grading each of the player's growth
 * areas from S to D, or greying it out while locked. Awake writes the localized labels once, and
 * Init rebinds the Back button and then runs one setter per icon. Each setter reads a player value
 * from UserModel or EquipmentModel and turns it into a level. It then compares that level against
 * the thresholds of the DevelopScoreVO whose sid is the area's enum value. SetLevel paints the
 * result, and a click on an unlocked icon opens the matching controller view and closes the
 * dialog.
 */
using System.Linq;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using UnityEngine;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/BattleFailDialog")]
    public class BattleFailDialog : DialogBase
    {
        /// <summary>
        /// Indexed by rank: 1 is "S" through 5 is "D". Index 0 stays empty because rank 0 means
        /// locked, and SetLevel never loads a sprite for it.
        /// </summary>
        private readonly string[] RankIcon = new string[] { string.Empty, "S", "A", "B", "C", "D" };


        protected override void Awake()
        {
            // Clicking the mask will not close the dialog. This is assigned before base.Awake
            // runs.
            isClickMaskClose = false;

            base.Awake();

            transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "battleFailTitle");
            transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("combatUI", "battleFailTips");         
            transform.Find("CloseTips").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");

            transform.Find("FunctionGrid/Likewise/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("systemFunc", "likewise");
            transform.Find("FunctionGrid/Eternal/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("systemFunc", "eternal");
            transform.Find("FunctionGrid/Mount/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("systemFunc", "mount");
            transform.Find("FunctionGrid/Streng/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("systemFunc", "streng");
            transform.Find("FunctionGrid/Skill/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("systemFunc", "skill");
            transform.Find("FunctionGrid/Mosaic/Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("systemFunc", "mosaic");
        }

        /// <summary>
        /// Must run after Awake, since SetLevel relies on the FunctionGrid children whose names
        /// Awake has already set.
        /// </summary>
        public void Init()
        {
            // Clearing Back's listeners first keeps repeated Init calls from stacking CloseDlg
            // handlers on that button.
            transform.Find("Back").GetComponent<Button>().onClick.RemoveAllListeners();
            transform.Find("Back").GetComponent<Button>().onClick.AddListener(CloseDlg);

            SetAtrifact(DevelopScoreEnum.Likewise);
            SetAtrifact(DevelopScoreEnum.Eternal);
            SetAtrifact(DevelopScoreEnum.Mount);
            SetStreng();
            SetSkill();
            SetMosaic();          
        }

        /// <summary>
        /// Each value is used as the sid passed to getDevelopBySid. SetAtrifact also uses the
        /// member name as the FunctionGrid child name, so Likewise finds "FunctionGrid/Likewise".
        /// Renaming a member breaks that lookup.
        /// </summary>
        public enum DevelopScoreEnum
        {
            Level = 1,//人物
            Skill = 2,//技能
            Streng = 3,//锻铸
            Mosaic = 4,//镶嵌
            Reforge = 5,//重铸
            Likewise = 6,//根源
            Eternal = 7,//永恒
            Mount = 8, //坐骑
            Meridian = 9, //奇经八脉
            Understand = 10,//领悟
        }

        private void CloseDlg()
        {
            close();
        }

        /// <summary>
        /// Grades one of the three artifact-style areas. The icon's GameObject is found by the enum
        /// name before the switch, so the path must exist for every type passed in.
        /// </summary>
        private void SetAtrifact(DevelopScoreEnum type)
        {
            DevelopScoreVO vo = Singleton<StaticHttpData>.Instance.getDevelopBySid((int)type);
            GameObject icon = transform.Find("FunctionGrid/" + type.ToString()).gameObject;
            int lv = 0;
            // Each case returns early with rank 0 when the player is below that module's unlock
            // level. In that case no click handler is attached.
            switch (type)
            {
                case DevelopScoreEnum.Likewise:
                    if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
                    {
                        SetLevel(icon, 0);
                        return;
                    }
                    else
                    {
                        // Only the last two decimal digits count as the level. For example, a
                        // stored value of 305 gives lv 5.
                        lv = Singleton<UserModel>.Instance.Likewise % 100;
                    }
                    icon.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
                    {
                        AttributeController.Instance.Show(ArtifactType.likewise);
                        CloseDlg();
                    }));

                    break;
                case DevelopScoreEnum.Eternal:
                    // The Eternal icon is gated by the unlock level of ModuleEnum.Understand, not
                    // by a module named Eternal.
                    if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
                    {
                        SetLevel(icon, 0);
                        return;
                    }
                    else
                    {
                        lv = Singleton<UserModel>.Instance.Eternal % 100;
                    }

                    icon.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
                    {
                        AttributeController.Instance.Show(ArtifactType.eternal);
                        CloseDlg();
                    }));
                    break;
                case DevelopScoreEnum.Mount:
                    if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
                    {
                        SetLevel(icon, 0);
                        return;
                    }
                    else
                    {
                        lv = Singleton<UserModel>.Instance.Mount % 100;
                    }
                    icon.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
                    {
                        AttributeController.Instance.Show(ArtifactType.mount);
                        CloseDlg();
                    }));
                    break;
                default:
                    // After logging, execution still falls through to the ranking below with lv 0.
                    MLogger.LogError("type is not atrifact");
                    break;
            }

            // The thresholds are upper bounds checked in the order d, c, b, a. For example, with
            // d=10, c=20, b=30, a=40 and lv 25, the first match is b, giving rank 3 ("B"). Any lv
            // above a gives rank 1 ("S").
            int rank;
            if (lv <= vo.d)
            {
                rank = 5;
            }
            else if (lv <= vo.c)
            {
                rank = 4;
            }
            else if (lv <= vo.b)
            {
                rank = 3;
            }
            else if (lv <= vo.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }

            SetLevel(icon, rank);
        }

        /// <summary>
        /// Grades forging by the average equipment level across all ten parts. The click handler is
        /// bound only once the Streng module is unlocked.
        /// </summary>
        private void SetStreng()
        {
            GameObject icon = transform.Find("FunctionGrid/Streng").gameObject;

            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
            {
                SetLevel(icon, 0);
                return;
            }
            else
            {
                icon.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
                {
                    ForgeController.Instance.ChooseWeapon();
                    CloseDlg();
                }));
            }

            int stageSum = 0;
            // Covers EquipmentPart values 0 through 9. Empty slots are skipped, so they add
            // nothing to the sum.
            for (int i = 0; i < 10; i++)
            {
                if (Singleton<EquipmentModel>.Instance.EquipmentByPart((EquipmentPart)i) == null)
                {
                    continue;
                }
                stageSum += Singleton<EquipmentModel>.Instance.EquipmentByPart((EquipmentPart)i).Level;
            }

            DevelopScoreVO vo = Singleton<StaticHttpData>.Instance.getDevelopBySid((int)DevelopScoreEnum.Streng);
            // Divides by 10 whatever the number of equipped parts, so empty slots pull the average
            // down. For example, levels summing to 47 give lv 4 by integer division.
            int lv = stageSum / 10;
            int rank;
            if (lv <= vo.d)
            {
                rank = 5;
            }
            else if (lv <= vo.c)
            {
                rank = 4;
            }
            else if (lv <= vo.b)
            {
                rank = 3;
            }
            else if (lv <= vo.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }

            SetLevel(icon, rank);
        }

        /// <summary>
        /// Skills have no unlock gate: the handler is always attached and a rank is always shown.
        /// </summary>
        private void SetSkill()
        {
            GameObject icon = transform.Find("FunctionGrid/Skill").gameObject;
            icon.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
            {
                MartialController.Instance.Show();
                CloseDlg();
            }));

            // Skill ids with no matching SkillVO are dropped here, so they count in neither the
            // sum nor the divisor.
            SkillVO[] skills = Singleton<UserModel>.Instance.Skills.Select(skillId => Singleton<StaticHttpData>.Instance.GetSkill(skillId)).Where(skill => skill != null).ToArray();

            int skillLevelSum = 0;
            for (int i=0;i<skills.Length;i++)
            {
                // A skill above the player's level adds nothing to the sum but still counts in the
                // divisor. For example, skills at levels 6, 4 and 5, with the third locked, give
                // 10 / 3 = 3.
                if(Singleton<UserModel>.Instance.Level < skills[i].unlock)
                {
                    continue;
                }
                skillLevelSum += skills[i].level;
            }
            DevelopScoreVO vo = Singleton<StaticHttpData>.Instance.getDevelopBySid((int)DevelopScoreEnum.Skill);
            int lv = 0;
            // With no skills, lv stays 0 and the division by zero is avoided.
            if(skills.Length != 0)
            {
                lv = skillLevelSum / skills.Length;
            }
            int rank;
            if (lv <= vo.d)
            {
                rank = 5;
            }
            else if (lv <= vo.c)
            {
                rank = 4;
            }
            else if (lv <= vo.b)
            {
                rank = 3;
            }
            else if (lv <= vo.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }
            SetLevel(icon, rank);
        }

        /// <summary>
        /// Grades gem inlay by the raw gemPower total of all equipped parts, with no averaging. The
        /// DevelopScoreVO thresholds are compared against that total directly.
        /// </summary>
        public void SetMosaic()
        {
            GameObject icon = transform.Find("FunctionGrid/Mosaic").gameObject;
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
            {
                SetLevel(icon, 0);
                return;
            }
            else
            {
                // Opens weapon selection first and then triggers the mosaic button, in that order,
                // before closing the dialog.
                icon.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
                {
                    ForgeController.Instance.ChooseWeapon();
                    ForgeController.Instance.MosaicBtn();
                    CloseDlg();
                }));
            }
            int gemPowerSum = 0;
            for (int i = 0; i < 10; i++)
            {
                if (Singleton<EquipmentModel>.Instance.EquipmentByPart((EquipmentPart)i) == null)
                {
                    continue;
                }
                gemPowerSum += Singleton<EquipmentModel>.Instance.EquipmentByPart((EquipmentPart)i).gemPower;
            }

            DevelopScoreVO vo = Singleton<StaticHttpData>.Instance.getDevelopBySid((int)DevelopScoreEnum.Mosaic);

            int rank;
            if (gemPowerSum <= vo.d)
            {
                rank = 5;
            }
            else if (gemPowerSum <= vo.c)
            {
                rank = 4;
            }
            else if (gemPowerSum <= vo.b)
            {
                rank = 3;
            }
            else if (gemPowerSum <= vo.a)
            {
                rank = 2;
            }
            else
            {
                rank = 1;
            }

            SetLevel(icon, rank);
        }

        /// <summary>
        /// Rank must be at most 5, because RankIcon has six entries. A rank of 0 or below takes the
        /// grey branch.
        /// </summary>
        private void SetLevel(GameObject icon, int rank)
        {
            if (rank > 0)
            {
                icon.transform.Find("Rank").gameObject.SetActive(true);
                // For example, rank 2 loads the sprite at "icon/RankIcon/A".
                icon.transform.Find("Rank").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite(string.Format("icon/RankIcon/{0}", RankIcon[rank]));
                // Clearing the material undoes any grey material set by an earlier call on the
                // same icon.
                icon.transform.Find("Icon/Image").GetComponent<Image>().material = null;
                // An unlocked name is drawn in orange. The locked branch uses mid-grey (0.5, 0.5,
                // 0.5) instead.
                icon.transform.Find("Name").GetComponent<Text>().color = new Color(1, (float)0.47, 0);
                return;
            }

            // The grey material is loaded from Resources on every locked call rather than being
            // cached.
            Material GreyMat = Resources.Load<Material>("Materials/Grey Material");

            icon.transform.Find("Rank").gameObject.SetActive(false);
            icon.transform.Find("Icon/Image").GetComponent<Image>().material = GreyMat;
            icon.transform.Find("Name").GetComponent<Text>().color = new Color((float)0.5, (float)0.5, (float)0.5);
        }
    }
}
