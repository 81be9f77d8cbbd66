using System;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Martial;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Martial
{
    /// <summary>
    /// 武学. The martial screen and its four tabs: the skills carried into battle, the meridians,
    /// the god stones and the totems. It keeps the player's skill points for the tabs and plays
    /// the one effect the screen shows at a time.
    /// </summary>
    public class MartialController : BasicSceneController<MartialView>
    {
        #region 单例模式
        public static MartialController Instance { get { return mInstance; } }

        private static readonly MartialController mInstance = new MartialController();
        #endregion

        /// <summary>
        /// The colour of a skill's name by its quality.
        /// </summary>
        public static Color[] skillQuality = new Color[] { Color.white, Color.green, Color.blue, Color.magenta, new Color(1f, 0.5f, 0f), Color.red };

        /// <summary>
        /// Skill points come back by themselves, one every SKILL_POINT_RECOVER_TIME seconds, up to
        /// MAX_SKILL_POINT (20 in 40 minutes online).
        /// </summary>
        private const int MAX_SKILL_POINT = 20;
        private const int SKILL_POINT_RECOVER_TIME = 120;

        private enum MartialTab
        {
            Martial,
            Regulating,
            Understand,
            Totem,
        }

        /// <summary>
        /// 技能点, and the seconds until the next comes back (0 when they are full).
        /// </summary>
        public int skill_point;
        public int skill_point_ct;

        /// <summary>
        /// True while an effect plays.
        /// </summary>
        public bool isShowEffect;

        /// <summary>
        /// Ends the effect; MartialView drives it from its frames.
        /// </summary>
        public Timer _Timer;

        private GameObject mEffect;
        private Action mEffectCallBack;
        private MartialTab mTab;

        #region 入口

        public override void Show()
        {
            ShowTab(MartialTab.Martial);
        }

        /// <summary>
        /// Opens the screen on the meridians.
        /// </summary>
        public void ToRegulating()
        {
            ShowTab(MartialTab.Regulating);
        }

        public void ToTotemDetail()
        {
            ShowTab(MartialTab.Totem);
        }

        /// <summary>
        /// Opens the screen on the god stones (感悟).
        /// </summary>
        public void ToUnderstandBtn()
        {
            ShowTab(MartialTab.Understand);
        }

        protected override void OnBind(MartialView view)
        {
            base.OnBind(view);
            view.martialBtn.onClick.AddListener(() => ShowTab(MartialTab.Martial));
            view.RegulatingBtn.onClick.AddListener(() => ShowTab(MartialTab.Regulating));
            view.UnderstandBtn.onClick.AddListener(() => ShowTab(MartialTab.Understand));
            view.TotemBtn.onClick.AddListener(() => ShowTab(MartialTab.Totem));
        }

        #endregion

        /// <summary>
        /// Shows the screen on tab, the tab's panel alone; a tab the player's level has not opened
        /// says so and the screen stays as it was.
        /// </summary>
        private void ShowTab(MartialTab tab)
        {
            ModuleEnum module;
            if (TryGetModule(tab, out module))
            {
                UnlockSystemVO unlock = StaticHttpData.Instance.GetUnlockSystem(module);
                if (unlock != null && UserModel.Instance.Level < unlock.unlock_lv)
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("common", "lock system tips", unlock.system, unlock.unlock_lv), null);
                    return;
                }
            }

            base.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            DestoryEffect();
            mTab = tab;

            Transform bottom = View.CachedTransform.Find("bottom");
            Transform martial = bottom.Find("MartialDetail");
            Transform regulating = bottom.Find("RegulatingDetail");
            Transform godSacrifice = bottom.Find("GodSacrificeView");
            Transform totem = bottom.Find("TotemDetail");
            martial.gameObject.SetActive(tab == MartialTab.Martial);
            regulating.gameObject.SetActive(tab == MartialTab.Regulating);
            godSacrifice.gameObject.SetActive(tab == MartialTab.Understand);
            totem.gameObject.SetActive(tab == MartialTab.Totem);

            switch (tab)
            {
                case MartialTab.Martial:
                    MartialDetail detail = martial.GetComponent<MartialDetail>();
                    detail.ShowMartial(bottom);
                    detail.SetSkill();
                    UserVoRefresh();
                    break;
                case MartialTab.Regulating:
                    regulating.GetComponent<RegulatingDetail>().Init();
                    break;
                case MartialTab.Understand:
                    godSacrifice.GetComponent<GodSacrificeView>().Init();
                    break;
                case MartialTab.Totem:
                    totem.GetComponent<TotemDetail>().Init();
                    break;
            }
        }

        /// <summary>
        /// Takes the skill points from the player's record and shows them on the skills tab.
        /// </summary>
        public void UserVoRefresh()
        {
            if (!UserModel.Instance.HasUserInfo)
                return;
            skill_point = UserModel.Instance.SkillPoint;
            skill_point_ct = skill_point >= MAX_SKILL_POINT ? 0 : UserModel.Instance.SkillPoint_ct;
            if (IsViewAlive && mTab == MartialTab.Martial)
            {
                View.CachedTransform.Find("bottom/MartialDetail").GetComponent<MartialDetail>()
                    .SetSkillPoint(skill_point, skill_point_ct, MAX_SKILL_POINT, SKILL_POINT_RECOVER_TIME);
            }
        }

        #region 特效

        /// <summary>
        /// Plays the effect at VFXPath under parent for the length of its particle system, then
        /// runs CallBack. One effect at a time: an effect still playing ends first, and its
        /// callback runs then.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            if (isShowEffect)
            {
                DestoryEffect();
            }
            isShowEffect = true;
            mEffect = Object.Instantiate(ResourcesUtil.Load(VFXPath)) as GameObject;
            mEffectCallBack = CallBack;
            if (parent != null)
            {
                mEffect.transform.SetParent(parent.transform);
            }
            mEffect.transform.localScale = Vector3.one;
            mEffect.transform.localPosition = Vector3.zero;
            mEffect.transform.localEulerAngles = Vector3.zero;

            float duration = mEffect.GetComponent<ParticleSystem>().duration;
            _Timer = new Timer(duration, timer => DestoryEffect(), 1);
            _Timer.Start();
        }

        /// <summary>
        /// Ends the effect now; its callback runs once.
        /// </summary>
        public void DestoryEffect()
        {
            _Timer = null;
            if (mEffect != null)
            {
                Object.Destroy(mEffect);
            }
            mEffect = null;
            isShowEffect = false;
            Action callBack = mEffectCallBack;
            mEffectCallBack = null;
            if (callBack != null)
            {
                callBack();
            }
        }

        #endregion

        #region 提示

        /// <summary>
        /// 图腾可升级: a totem whose next level the player's level has reached and whose
        /// material the bag holds.
        /// </summary>
        public bool ValidateShowTotem()
        {
            foreach (int sid in UserModel.Instance.Totems)
            {
                if (CanLevelUp(StaticHttpData.Instance.GetSkill(sid), false))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 武技可升级: a skill carried into battle that can go up a level, or a totem.
        /// </summary>
        public bool ValidateShowHUDSkill()
        {
            if (!UserModel.Instance.HasUserInfo || UserModel.Instance.Skills == null)
                return false;
            foreach (int sid in UserModel.Instance.Skills)
            {
                SkillVO skill = StaticHttpData.Instance.GetSkill(sid);
                if (skill != null && skill.type == 1 && CanLevelUp(skill, true))
                    return true;
            }
            return ValidateShowTotem();
        }

        /// <summary>
        /// The next level is open to the player and its cost ("itemId_count") is in the bag, and,
        /// for a battle skill, the skill points are there too.
        /// </summary>
        private bool CanLevelUp(SkillVO skill, bool needPoint)
        {
            if (skill == null || skill.next_id == 0)
                return false;
            SkillVO next = StaticHttpData.Instance.GetSkill(skill.next_id);
            if (next == null || next.unlock > UserModel.Instance.Level)
                return false;
            if (needPoint && skill.levelup_misc > skill_point)
                return false;
            if (string.IsNullOrEmpty(skill.item_num))
                return true;
            string[] cost = skill.item_num.Split('_');
            return cost.Length > 1 && PackageModel.Instance.GetItemNumById(int.Parse(cost[0]), true) >= int.Parse(cost[1]);
        }

        #endregion

        private static bool TryGetModule(MartialTab tab, out ModuleEnum module)
        {
            switch (tab)
            {
                case MartialTab.Martial:
                    module = ModuleEnum.Skill;
                    return true;
                case MartialTab.Regulating:
                    module = ModuleEnum.Meridian;
                    return true;
                case MartialTab.Understand:
                    module = ModuleEnum.Understand;
                    return true;
                default:
                    module = ModuleEnum.Skill;
                    return false;
            }
        }
    }
}
