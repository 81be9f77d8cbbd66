/*
 * Drives the single-boss adventure panel and the dialog shown after losing a tower or endless
 * fight. SingleBossView reads the shared SingleBossModel singleton in UpdateView to fill drops,
 * the boss name, button grey states, diamond prices and the 3D boss preview. Update refreshes the
 * countdown every frame. Its buttons route through confirmation dialogs into model requests, which
 * are handed UpdateView as a callback to redraw the panel. TowerLosDialog is built through one of
 * two Create overloads, each of which calls the matching SetData; its buttons open a strengthening
 * screen and then close the dialog.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    public class SingleBossView: MonoBehaviour
    {
        public Text Diamond;
        public Text Name;
        public GameObject Awards;
        public Image Img_BossGray;
        public Image Img_Boss;
        public Image Img_Death;

        public Text Txt_StateTime;

        public Text Txt_LegendTime;
        public Text Txt_SuperDiamond;

        public Button Btn_Conjure;
        public Button Btn_Fight;

        public Transform List;

        public Button Btn_LegendConjure;
        public GameObject View;
        private int _remainTime;
        private bool _isUpdateTime;
        public UI3DCamera _ui3dCamera;

        private string[] colorStrings = { "#FF7800", "#E30BFD", "#3F90FF", "#B8B8B8" };
        /// <summary>
        /// Static, so every SingleBossView instance reads and writes the same model state, such as
        /// Flee, Npc and continueBossFight.
        /// </summary>
        private static readonly SingleBossModel _model = Singleton<SingleBossModel>.Instance;
        private static Dictionary<string, int> anz;

        private UI3DCamera ui3dCamera
        {
            // Lazily finds the scene's UI3DCamera the first time it is read and caches it in the
            // serialized field. OnDisable and OnDestroy read the field directly, so they only
            // reach a camera that was assigned in the inspector or already found here.
            get { return _ui3dCamera ?? (_ui3dCamera = FindObjectOfType<UI3DCamera>()); }
        }

        /// <summary>
        /// Localizes the three button labels and loads the Img_Death sprite by child path, so the
        /// prefab must contain these exact child names. Conjure is wired with argument 0, the same
        /// value the model receives from the normal-conjure paths.
        /// </summary>
        private void Awake()
        {
            Transform parent = this.transform;
            parent.Find("ChallengeBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "zi-tiaozhan-red");
            parent.Find("LegendBossBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "zi-superzhaohuan");
            parent.Find("CallBtn/Image").GetComponent<Text>().text = LanguageSystem.Instance.getText("button", "zi-zhaohuan");
            string drop_sprite = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            parent.Find("Boss/Img_Death").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(drop_sprite);
            Btn_Fight.onClick.AddListener(() => FightBoss());
            Btn_Conjure.onClick.AddListener(() => SingleBossConjure(0));
            Btn_LegendConjure.onClick.AddListener(() => LegendBossConjure());
        }

        /// <summary>
        /// Does nothing unless the model's Flee flag is set, which is the state in which UpdateView
        /// leaves the fight button un-greyed. Setting continueBossFight before the dialog lets
        /// SingleBossFight keep fighting repeatedly after confirmation.
        /// </summary>
        public void FightBoss()
        {

            if (_model.Flee)
            {
                _model.continueBossFight = true;
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("SingleBossView", "challenge"), SingleBossFight);
            }
        }

        /// <summary>
        /// Removes this view's boss preview from the 3D camera when the panel is hidden, so a stale
        /// model is not left rendering.
        /// </summary>
        public void OnDisable()
        {
            if (_ui3dCamera)
            {
                _ui3dCamera.HideSingleBoss(this);
            }
        }

        public void OnDestroy()
        {
            if (_ui3dCamera)
            {
                _ui3dCamera.HideSingleBoss(this);
            }
        }

        /// <summary>
        /// Rebuilds the whole panel from the model and must be called again after any model change;
        /// the conjure requests pass it as their callback for this reason.
        /// </summary>
        public void UpdateView()
        {

            if (_model.Npc != null)
            {
                Awards.gameObject.SetActive(true);

                // Clears the previous award icons first, so repeated calls do not stack
                // duplicates.
                DisplayUtils.DestoryAllChildren(List);

                // Only the first '_'-separated segment of cdrop is used, and it must parse as an
                // integer drop-list id. For example, "305_2" looks up drop list 305.
                string[] item = _model.Npc.cdrop.Split('_');
                if (item.Length > 0)
                {
                    var drops = Singleton<StaticHttpData>.Instance.GetDropList(int.Parse(item[0]));
                    if (drops != null)
                    {
                        // Each drop entry's key is an item id. Its item level is looked up
                        // separately, and the entry's value is not passed to the award item.
                        foreach (KeyValuePair<int, int> kvp in drops)
                        {
                            var itemid = kvp.Key;
                            var lv = Singleton<StaticHttpData>.Instance.GetItem(itemid).level;
                            var t = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", List);
                            var awwarditem = t.GetComponent<AwardItem>();
                            awwarditem.SetData(itemid, 0, lv, true);
                        }
                    }
                }

                Name.text = _model.Npc.name + "(Lv." + _model.Npc.lv + ")";
                // type2 indexes the shared quality colour table, so it must be within that table's
                // range.
                Name.color = UnitStateBar.QualityColor[_model.Npc.type2];
            }
            else
            {
                Awards.gameObject.SetActive(false);
                Name.text = LanguageSystem.Instance.getReplaceTxt("SingleBossView", "Noboss");
            }

            // The legend button is greyed only when the count exactly equals the VIP limit.
            // LegendBossConjure itself refuses any count that is not below the limit.
            if (_model.legendBossNumber == Singleton<StaticHttpData>.Instance.GetVipByVipLevel(Singleton<Model.User.UserModel>.Instance.Viplv).vipsingle_boss_special_num)
            {
                Material newMat = Resources.Load<Material>("Materials/Grey Material");
                Btn_LegendConjure.GetComponent<Image>().material = newMat;
                Btn_LegendConjure.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                Btn_LegendConjure.GetComponent<Image>().material = null;
                Btn_LegendConjure.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
            }

            // When Flee is false the death stamp is shown and the fight button is greyed.
            // FightBoss ignores clicks in that state regardless.
            if (!_model.Flee)
            {
                Img_Death.gameObject.SetActive(true);
                Material newMat = Resources.Load<Material>("Materials/Grey Material");
                Btn_Fight.GetComponent<Image>().material = newMat;
                Btn_Fight.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
            }
            else
            {
                Img_Death.gameObject.SetActive(false);
                Btn_Fight.GetComponent<Image>().material = null;
                Btn_Fight.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
            }

            Txt_SuperDiamond.text = Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_special_diamond").ToString();

            // The refresh price grows linearly with the model's Number and is capped at the
            // configured maximum. For example, a base of 20, a step of 10 and Number 3 give 50;
            // with a maximum of 40 the label shows 40.
            int num = Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_diamond")
                + _model.Number * Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_add_diamond");
            if (num <= Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_refresh_diamond_max"))
            {
                Diamond.text = num.ToString();
            }
            else
            {
                Diamond.text = Singleton<StaticHttpData>.Instance.GetConstantByKey(
                    "single_boss_refresh_diamond_max").ToString();
            }

            // Default preview pose: this position, a 180-degree turn about Y and scale 1. Any
            // model name not listed below keeps these defaults.
            Vector3 v = new Vector3(0f, -0.9f, 12.5f);
            Quaternion angle = Quaternion.AngleAxis(180, Vector3.up);
            float scale = 1f;
            // The preview is only requested when a boss exists and the View object is active, so a
            // hidden panel does not spawn a 3D model.
            if (_model.Npc != null && View.activeSelf)
            {
                // Per-model yaw and scale tuning for the preview. mon_03 also moves the model up
                // from -0.9 to -0.8, and mon_21 faces 0 degrees instead of about 180.
                switch (_model.Npc.model)
                {
                    case "mon_01":
                        angle = Quaternion.AngleAxis(176, Vector3.up);
                        scale = 0.3f;
                        break;
                    case "mon_02":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.2f;
                        break;
                    case "mon_03":
                        angle = Quaternion.AngleAxis(200, Vector3.up);
                        v = new Vector3(0f, -0.8f, 12.5f);
                        scale = 0.5f;
                        break;
                    case "mon_04":
                        angle = Quaternion.AngleAxis(182, Vector3.up);
                        scale = 0.4f;
                        break;
                    case "mon_05":
                        angle = Quaternion.AngleAxis(167, Vector3.up);
                        scale = 0.5f;
                        break;
                    case "mon_06":
                        angle = Quaternion.AngleAxis(170, Vector3.up);
                        scale = 0.5f;
                        break;
                    case "mon_07":
                        angle = Quaternion.AngleAxis(180, Vector3.up);
                        scale = 0.5f;
                        break;
                    case "mon_08":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.5f;
                        break;
                    case "mon_09":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.5f;
                        break;
                    case "mon_10":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.45f;
                        break;
                    case "mon_11":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.5f;
                        break;
                    case "mon_12":
                        angle = Quaternion.AngleAxis(200, Vector3.up);
                        scale = 0.28f;
                        break;
                    case "mon_13":
                        angle = Quaternion.AngleAxis(182, Vector3.up);
                        scale = 0.28f;
                        break;
                    case "mon_14":
                        angle = Quaternion.AngleAxis(167, Vector3.up);
                        scale = 0.32f;
                        break;
                    case "mon_15":
                        angle = Quaternion.AngleAxis(170, Vector3.up);
                        scale = 0.35f;
                        break;
                    case "mon_16":
                        angle = Quaternion.AngleAxis(180, Vector3.up);
                        scale = 0.32f;
                        break;
                    case "mon_17":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.4f;
                        break;
                    case "mon_18":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.35f;
                        break;
                    case "mon_19":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.4f;
                        break;
                    case "mon_20":
                        angle = Quaternion.AngleAxis(185, Vector3.up);
                        scale = 0.38f;
                        break;
                    case "mon_21":
                        angle = Quaternion.AngleAxis(0, Vector3.up);
                        scale = 0.4f;
                        break;
                    case "mon_22":
                        angle = Quaternion.AngleAxis(182, Vector3.up);
                        scale = 0.23f;
                        break;
                }
                // Passes this view as the owner, matching the HideSingleBoss(this) calls that
                // remove the preview later.
                ui3dCamera.ShowSingleBoss(_model.Npc.model, v, angle, scale, this, 1);

            }
        }

        /// <summary>
        /// Same camera cleanup as OnDisable and OnDestroy. It only acts when the camera field is
        /// already set.
        /// </summary>
        private void HideRoleCamera()
        {
            if (_ui3dCamera)
            {
                _ui3dCamera.HideSingleBoss(this);
            }
        }

        /// <summary>
        /// Runs every frame. The remaining seconds are the model's Time minus the current server
        /// time. For example, 3725 seconds left is formatted by TimeUtil and inserted into the
        /// "to_end_time" text. When the formatted string is empty, the previous text is left
        /// unchanged.
        /// </summary>
        private void Update()
        {
            long diffTime0 = _model.Time - TimeManager.NowServer;
            if (diffTime0 >= 0)
            {
                string time = TimeUtil.FormatSeconds(diffTime0);
                if (time.Length > 0)
                {
                    Txt_StateTime.text = LanguageSystem.Instance.getReplaceTxt("SingleBossView", "to_end_time", time);
                }
            }
            else
            {
                // Once the model time has passed, the label switches to the "to_start_time" text
                // with a fixed "00:00".
                Txt_StateTime.text = LanguageSystem.Instance.getReplaceTxt("SingleBossView", "to_start_time", "00:00");
            }
        }

        /// <summary>
        /// Requests one fight and hands the returned log to the combat UI coroutine. The coroutine
        /// runs on M6Main's instance rather than on this view, so it can continue after the panel
        /// is disabled.
        /// </summary>
        private void SingleBossFight()
        {
            if (_model.Flee)
            {
                // Leaves silently when the combat UI cannot start a special combat, so no request
                // is sent.
                if (!CombatUIController.Instance.CanCombatSpecial)
                {
                    return;
                }
                _model.RequestFight((log) =>
                {
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSingleBossData(log, () =>
                    {
                        // While log.win is 0 and continueBossFight stays true, the method calls
                        // itself to request the next fight. Any other outcome resumes normal
                        // combat and reopens the single-boss module.
                        if (log.win == 0 && _model.continueBossFight)
                        {
                            SingleBossFight();
                        }
                        else
                        {
                            CombatUIController.Instance.ContinueNormalCombat();
                            AdventureController.Instance.Show(ModuleEnum.SingleBoss);
                        }
                    }));
                });
            }
        }

        /// <summary>
        /// Only offers the legend conjure while the used count is below the VIP level's
        /// special-boss limit. The confirmation text is formatted with the configured special
        /// diamond cost.
        /// </summary>
        private void LegendBossConjure()
        {
            if (_model.legendBossNumber < Singleton<StaticHttpData>.Instance
                    .GetVipByVipLevel(Singleton<Model.User.UserModel>.Instance.Viplv).vipsingle_boss_special_num)
            {
                string str = string.Format(LanguageSystem.Instance.getReplaceTxt("SingleBossView", "callbigboss"),
                    Singleton<StaticHttpData>.Instance.GetConstantByKey("single_boss_special_diamond"));
                DialogSystem.Instance.ShowAffirmDialog(str,
                    LanguageSystem.Instance.getReplaceTxt("SingleBossView", "bigboss"),
                    () =>
                    {
                        // The first argument 1 marks the legend conjure; the normal-conjure paths
                        // pass 0 or the caller's value. UpdateView and a re-entry into
                        // SingleBossConjure are given to the model as callbacks.
                        _model.RequestSingleBossConjure(1, UpdateView, () => SingleBossConjure(), _ui3dCamera);
                    }, null, false);
            }
        }

        /// <summary>
        /// Does nothing without a current boss. With Flee set, a boss whose type2 is 6 or higher
        /// needs a confirmation first. The message is built from one of two literal strings, chosen
        /// by whether type2 equals 6, so any type above 6 uses the second one.
        /// </summary>
        private void SingleBossConjure(int i = 0)
        {
            if (_model.Npc != null)
            {
                if (_model.Flee)
                {
                    if (_model.Npc.type2 >= 6)
                    {
                        string str = _model.Npc.type2 == 6 ? "史诗" : "传说";
                        DialogSystem.Instance.ShowAffirmDialog(
                            string.Format(LanguageSystem.Instance.getReplaceTxt("SingleBossView", "callagain"), str),
                            LanguageSystem.Instance.getReplaceTxt("SingleBossView", "SingleBoss"), () =>
                            {
                                _model.RequestSingleBossConjure(0, UpdateView, () => SingleBossConjure(), _ui3dCamera);
                            }, null, false);
                    }
                    else
                    {
                        _model.RequestSingleBossConjure(0, UpdateView, () => SingleBossConjure(), _ui3dCamera);
                    }
                }
                else
                {
                    // When Flee is false the caller's argument is forwarded unchanged. The button
                    // wiring always passes 0 here.
                    _model.RequestSingleBossConjure(i, UpdateView, () => SingleBossConjure(), _ui3dCamera);
                }
            }
        }
    }

    /// <summary>
    /// The attribute names the prefab that MonoView.Create instantiates for this dialog.
    /// </summary>
    [RequirePrefab("GUI/Adventure/TowerLosDialog")]
    public class TowerLosDialog: DialogBase
    {
        public Text Txt_Title;

        public Text Txt_Name;

        public Text Txt_Commend;

        public Text Txt_Damage;

        public Image Img_Monster;
        
        public Button Btn_Mount;

        public Button Btn_Eternal;

        public Button Btn_Artifact;

        public Button Btn_Attribute;

        public Button Btn_Shop;

        /// <summary>
        /// Each of the five buttons opens its target screen first and then closes this dialog.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            this.Btn_Mount.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.mount);

                close();
            });

            this.Btn_Eternal.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.eternal);

                close();
            });

            this.Btn_Artifact.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.likewise);

                close();
            });

            this.Btn_Attribute.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.Attribute);

                close();
            });

            this.Btn_Shop.onClick.AddListener(() =>
            {
                ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);

                close();
            });
        }

        /// <summary>
        /// Creates the dialog view and fills it for a lost tower floor. The caller receives the
        /// dialog already populated.
        /// </summary>
        public static TowerLosDialog Create(TowerConfig config, TowerFightVO tfv)
        {
            MonoView.CreateViewRequest<TowerLosDialog> tdlog = MonoView.Create<TowerLosDialog>();

            TowerLosDialog dialog = tdlog.View;

            dialog.SetData(config, tfv);

            return dialog;
        }

        /// <summary>
        /// The floor's npc_id must resolve to an NPC, since its name and icon are read without a
        /// null check. The colour string is handed to the localized templates as their first format
        /// argument.
        /// </summary>
        public void SetData(TowerConfig config, TowerFightVO tfv)
        {
            NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);

            Txt_Name.text = string.Format(LanguageSystem.Instance.getText("TowerLosDialog", "dg"), config.id, npc.name);

            Img_Monster.sprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + npc.icon);

            Txt_Commend.text = string.Format(LanguageSystem.Instance.getText("TowerLosDialog", "tjtgms"), "#4FDD09", config.damage_desc);

            Txt_Damage.text = string.Format(LanguageSystem.Instance.getText("TowerLosDialog", "bcms"), "#4FDD09", tfv.damage);
        }

        /// <summary>
        /// Endless-mode counterpart of the tower Create. It uses the SetData overload that takes
        /// only the config.
        /// </summary>
        public static TowerLosDialog Create(EndlessConfig config)
        {
            MonoView.CreateViewRequest<TowerLosDialog> tdlog = MonoView.Create<TowerLosDialog>();

            TowerLosDialog dialog = tdlog.View;

            dialog.SetData(config);

            return dialog;
        }

        /// <summary>
        /// Shows the recommended power and the total experience of every earlier endless stage.
        /// </summary>
        public void SetData(EndlessConfig config)
        {
            NpcVO npc = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);

            Txt_Name.text = string.Format(LanguageSystem.Instance.getText("TowerLosDialog", "xbmrt"), config.id, npc.name);

            Img_Monster.sprite = ResourcesUtil.LoadSprite("icon/head/126X126/" + npc.icon);

            Txt_Commend.text = string.Format(LanguageSystem.Instance.getText("TowerLosDialog", "tjtgzl"), "#4FDD09", config.power);

            long exp = 0;

            int tempId = config.id; 

            // Pre-decrement sums the stages below the current id only. For example, id 4 adds
            // stages 3, 2 and 1, while id 1 adds nothing and shows 0 EXP. Every lower id must
            // exist in the endless table.
            while((tempId -= 1) > 0)
            {
                exp += Singleton<StaticHttpData>.Instance.GetEndless(tempId).exp;
            }
            
            Txt_Damage.text = string.Format(LanguageSystem.Instance.getText("TowerLosDialog", "ljhd"), "#4FDD09", exp + " EXP");
        }

        /// <summary>
        /// Localizes the title, the subtitle and the five button labels through fixed child paths,
        /// so the prefab's child names must match these strings.
        /// </summary>
        protected override void Awake()
        {
            Transform parent = this.CachedTransform;
            parent.Find("Txt_Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "Tower los");

            parent.Find("Txt_Strengthen").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "streng then");

            parent.Find("MountBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-zuoqi");
            parent.Find("AttributeBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shuxing");
            parent.Find("EternalBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-wuhun");
            parent.Find("ArtifactBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-shenbing");
            parent.Find("ShopBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-duihuan");
        }
    }
}
