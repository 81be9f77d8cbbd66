/*
 * Drives the world boss panel from the shared WorldBossModel: a fighting state or a fight-over
 * state with reward tiers, the top-three ranking, the player's rank, the HP bar and inspire power,
 * plus a per-frame countdown while the fight is open. The fight button confirms, then starts a
 * loop that replays combat logs and fights again after a loss while the model's continue flag is
 * set. A finished loop, or a BossFightSuccessEvent, returns to normal combat and shows the rank
 * summary. Inspiring confirms the cost, sends the request and redraws through UpdateView on
 * success.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Manager;
namespace Galletor.Hunter.View.Adventure
{
    public class WorldBossView : MonoBehaviour
    {
        /// <summary>
        /// boss灰色图片
        /// </summary>
        public Image Img_BossGray;

        /// <summary>
        /// boss图片
        /// </summary>
        public Image Img_Boss;

        /// <summary>
        /// boss死亡图片
        /// </summary>
        public Image Img_Death;

        /// <summary>
        /// 开启时间文本
        /// </summary>
        public Text Txt_OpenTime;

        /// <summary>
        /// 自己排名文本
        /// </summary>
        public Text Txt_Mine;

        /// <summary>
        /// 战力文本
        /// </summary>
        public Text Txt_Power;

        /// <summary>
        /// 排行列表
        /// </summary>
        public Transform Tf_Ranklist;

        /// <summary>
        /// 进度文本
        /// </summary>
        public Text Txt_Progress;

        /// <summary>
        /// 进度条
        /// </summary>
        public Slider Slider_Progress;

        /// <summary>
        /// 鼓舞按钮
        /// </summary>
        public Button Btn_Inspire;

        /// <summary>
        /// 挑战按钮
        /// </summary>
        public Button Btn_Fight;

        /// <summary>
        /// 战斗中显示
        /// </summary>
        public GameObject Go_Fighting;

        /// <summary>
        /// 战斗结束显示
        /// </summary>
        public GameObject Go_FightOver;

        /// <summary>
        /// Reward slots for the fight-over panel; slot i receives the awards of the i-th
        /// ';'-separated tier of package_id, so its length must cover the index of every non-empty
        /// tier.
        /// </summary>
        public Transform[] Tf_FightOverChildren;

        /// <summary>
        /// True only while the boss fight is open and not killed; Update then rewrites the
        /// open-time text every frame with the time left.
        /// </summary>
        private bool _isUpdateTime;
        /// <summary>
        /// Created on the first successful inspire and reused; OnDisable destroys it, after which
        /// Unity's null comparison is true and the next success creates a new one.
        /// </summary>
        private ParticleSystem _inspireEffect;
        private static readonly WorldBossModel _model = WorldBossModel.Instance;
        /// <summary>
        /// Rich-text colors by rank position; GetWorldBossRank uses indices 0 to 2 for the top
        /// three lines and for the player's own rank when it is 1 to 3.
        /// </summary>
        private string[] colorStrings = { "#FF7800", "#E30BFD", "#3F90FF", "#B8B8B8" };
        private void Awake()
        {
            Transform tf_root = transform;
            // Paired with RemoveListening in OnDestroy so a destroyed view stops receiving the
            // event.
            EventManager.Instance.RegisterEvent(EventKey.BossFightSuccessEvent, WorldBossFightSuccess, EventManager.Priority.low);
            tf_root.Find("Fighting/Btn_Fight/Image").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-tiaozhan-red");
            tf_root.Find("Fighting/Btn_Inspire/Image").GetComponent<UnityEngine.UI.MyText>().text = LanguageSystem.Instance.getText("button", "zi-guwu");
            string actPath = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            tf_root.Find("Boss/Img_Death").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(actPath);

            Btn_Fight.onClick.AddListener(() =>
            {
                // Set before the confirmation so the fight loop in WorldBossFight keeps retrying
                // after losses while this stays true.
                WorldBossModel.Instance.continueBossFight = true;
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("WorldBossView", "challenge"), WorldBossFight);
            });

            Btn_Inspire.onClick.AddListener(WorldBossInspire);

            tf_root.Find("Ranklist/Txt_Title").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("WorldBossView", "title");
            Go_FightOver.transform.Find("FightOver/ScrollRect/One/Text").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("WorldBossView", "rank1");
            Go_FightOver.transform.Find("FightOver/ScrollRect/Two/Text").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("WorldBossView", "rank2");
            Go_FightOver.transform.Find("FightOver/ScrollRect/Three/Text").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("WorldBossView", "rank3");
            Go_FightOver.transform.Find("FightOver/ScrollRect/Four/Text").GetComponent<UnityEngine.UI.Text>().text = LanguageSystem.Instance.getText("WorldBossView", "rank4");
        }

        private void OnDestroy()
        {
            Debug.Log("OnDestroy");
            EventManager.Instance.RemoveListening(EventKey.BossFightSuccessEvent, WorldBossFightSuccess);
        }

        private void OnDisable()
        {
            if (_inspireEffect != null)
            {
                UnityEngine.Object.Destroy(_inspireEffect.gameObject);
            }
        }

        /// <summary>
        /// 鼓舞回调
        /// </summary>
        /// <param name="flag"></param>
        public void InspireCallback(bool flag)
        {
            if (flag)
            {
                if (_inspireEffect == null)
                {
                    _inspireEffect = DisplayUtils.CreateUiToParent(("VFX/u_gwc"), transform).GetComponent<ParticleSystem>();
                }
                var eft = _inspireEffect.GetComponent<ParticleSystem>();
                var an = _inspireEffect.transform.Find("fonts").gameObject;
                // Deactivating and then reactivating the fonts child makes its enable-time
                // behaviour run again on every successful inspire, even when the effect already
                // exists.
                an.SetActive(false);
                an.SetActive(true);
                // Redraws from the model's updated data, such as the new inspire power.
                UpdateView();
            }
            else
            {
                TopMsgController.Instance.showMsg(LanguageSystem.Instance.getText("WorldBossView", "inspire_fail"));
            }
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        public void UpdateView()
        {
            Model.Adventure.WorldBossVO vo = _model.WorldBossVO;
            NpcVO npcVO = vo.worldBoss.Npc;
            Model.VO.Common.WorldBossVO worldBossVO = vo.worldBoss.WorldBoss;
            var next = vo.NextBoss;

            bool show;
            string openTimeStr;
            // Three states: killed shows the death mark and the next start time; open and alive
            // shows the fighting panel with the live countdown; not yet open shows the next start
            // time.
            if (_model.IsKilled)
            {
                show = false;
                _isUpdateTime = false;
                openTimeStr = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "start_time", next.start_time);//下次Boss开启时间...
                Img_Death.gameObject.SetActive(true);
            }
            else
            {
                if (_model.IsBossOpen)
                {
                    show = true;
                    _isUpdateTime = true;
                    // Left empty here because Update fills in the remaining time while
                    // _isUpdateTime is set.
                    openTimeStr = string.Empty;
                }
                else
                {
                    show = false;
                    openTimeStr = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "start_time", next.start_time);
                }
                Img_Death.gameObject.SetActive(false);
            }

            if (show)//战斗中
            {
                Img_Boss.gameObject.SetActive(true);
                Img_BossGray.gameObject.SetActive(false);
                Go_Fighting.SetActive(true);
                Go_FightOver.SetActive(false);
            }
            else//战斗结束
            {
                Go_Fighting.SetActive(false);
                Go_FightOver.SetActive(true);
                Img_Boss.gameObject.SetActive(false);
                Img_BossGray.gameObject.SetActive(true);

                // package_id holds tiers separated by ';', awards within a tier separated by ':',
                // and each award as type_count; for example "1_500:2_10;3_1" gives slot 0 two
                // items (type 1 x500, type 2 x10) and slot 1 one item (type 3 x1).
                string[] packageId = worldBossVO.package_id.Split(';');
                for (int i = 0; i < packageId.Length; i++)
                {
                    // An empty tier, such as one after a trailing ';', is skipped and its slot is
                    // not cleared, but later tiers still map to their own index.
                    if (string.IsNullOrEmpty(packageId[i]))
                    {
                        continue;
                    }

                    Transform parent = Tf_FightOverChildren[i];
                    // Old items are removed first so repeated calls do not stack duplicates.
                    DisplayUtils.DestoryAllChildren(parent);

                    var temp = packageId[i].Split(':');
                    foreach (var award in temp)
                    {
                        var award2 = award.Split('_');
                        var awardType = int.Parse(award2[0]);
                        var nAnum = int.Parse(award2[1]);
                        var awardItem = DisplayUtils.CreateUiToParent(("GUI/Adventure/AwardItem"), parent).GetComponent<AwardItem>();
                        awardItem.SetData(awardType, nAnum, 0, false);
                    }
                }
            }
            Txt_OpenTime.text = openTimeStr;

            RankListItem[] rankListItem = vo.list;

            // Always fills the three rows Num1 to Num3; rows beyond the ranked list show the
            // waiting text with damage 0.
            for (int i = 0; i < 3; i++)
            {
                Transform tf_one = Tf_Ranklist.Find("Num" + (i + 1));
                Text txt_name = tf_one.Find("Text").GetComponent<Text>();
                long damage = 0;
                if (i < rankListItem.Length)
                {
                    txt_name.text = rankListItem[i].name;
                    damage = rankListItem[i].damage;
                }
                else
                {
                    txt_name.text = LanguageSystem.Instance.getText("WorldBossView", "waiting");
                }
                tf_one.Find("Damage").GetComponent<Text>().text = string.Format("{0}", damage);
            }

            Txt_Mine.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "my_rank", vo.rank, vo.damage);
            // Negative HP is clamped to 0 so the bar never goes below empty; the change is
            // animated.
            SetProgress(vo.worldBoss.hp > 0 ? vo.worldBoss.hp : 0, npcVO.hp, true);
            Txt_Power.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "power", vo.Inspire);
        }

        public void SetProgress(double current, double max, bool isChange)
        {
            // A zero maximum would divide by zero, so the slider is set to empty instead; the text
            // still shows both values.
            if (max == 0)
            {
                Slider_Progress.value = 0;
            }
            else
            {
                // For example 2500 of 10000 gives 0.25; with isChange the slider tweens there over
                // 0.6 seconds through DOTween, otherwise it jumps straight to it.
                var value = (float)(current / max);
                if (isChange)
                {
                    Slider_Progress.DOValue(value, 0.6f);
                }
                else
                {
                    Slider_Progress.value = value;
                }
            }
            Txt_Progress.text = String.Format("{0} / {1}", current, max);
        }

        private void Update()
        {
            if (_isUpdateTime)
            {
                // Remaining time is the model's end time minus the current server time.
                var leftTimes = _model.WorldBossVO.CurBossEndTime - TimeManager.NowServer;
                if (leftTimes >= 0)
                {
                    var timeStr = TimeUtil.FormatSeconds(leftTimes);
                    // If formatting yields an empty string the previous text is kept.
                    if (timeStr.Length > 0)
                    {
                        Txt_OpenTime.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "to_end_time", timeStr);
                    }
                }
                else
                {
                    // Once the end time passes, the countdown stops and the text switches to the
                    // next boss's start time until UpdateView runs again.
                    _isUpdateTime = false;
                    Txt_OpenTime.text = LanguageSystem.Instance.getReplaceTxt("WorldBossView", "to_start_time", _model.WorldBossVO.NextBoss.start_time);
                }
            }
        }

        /// <summary>
        /// 打开世界boss界面排行信息
        /// </summary>
        public void GetWorldBossRank()
        {
            var vo = WorldBossModel.Instance.WorldBossVO;
            string info = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                if (i < vo.list.Length)
                {
                    // Damage is shown in units of 10000 with a w suffix; the value is an integer,
                    // so division truncates and 123456 shows as 12w.
                    info += string.Format("<color={0}>{1}. {2}  {3}w</color>\n", colorStrings[i], (i + 1), vo.list[i].name, vo.list[i].damage / 10000);
                }
                else
                {
                    // Missing rank entries use the localized waiting text, formatted with the same
                    // color and position.
                    var text = "<color={0}>{1}. " + LanguageSystem.Instance.getText("WorldBossView", "waiting") + "</color>\n";
                    info += string.Format(text, colorStrings[i], i + 1);
                }
            }

            info += "\n";
            // Only ranks 1 to 3 get a colored rank line; 0 or anything above 3 falls to the
            // no-rank text.
            if (vo.rank < 4 && vo.rank > 0)
            {
                info += LanguageSystem.Instance.getReplaceTxt("WorldBossView", "rank", colorStrings[vo.rank - 1], vo.rank);
            }
            else
            {
                info += LanguageSystem.Instance.getText("WorldBossView", "no_rank");
            }

            info += LanguageSystem.Instance.getReplaceTxt("WorldBossView", "damage", vo.damage / 10000);

            CombatUIController.Instance.SetInfoPanel(LanguageSystem.Instance.getText("WorldBossView", "world_rank"), info);
        }

        /// <summary>
        /// 世界boss战斗
        /// </summary>
        private void WorldBossFight()
        {
            // Stops the fight, including a repeat from the loop below, when the combat UI cannot
            // enter a special fight.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }

            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_WorldBoss, AnalySdkValue.AdventureDetail_WorldBoss_FightClick);

            WorldBossModel.Instance.RequestFight(log =>
            {
                // The playback coroutine runs on M6Main rather than this view, so it does not
                // depend on this panel's object staying active.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveWorldBossData(log, () =>
                {
                    // A loss (win == 0) starts another fight while continueBossFight stays true;
                    // any other result ends the loop, returns to normal combat, reopens the world
                    // boss module and shows the rank panel.
                    if (log.win == 0 && WorldBossModel.Instance.continueBossFight)
                    {
                        WorldBossFight();
                    }
                    else
                    {
                        CombatUIController.Instance.ContinueNormalCombat();
                        AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                        GetWorldBossRank();
                    }
                }));
            });
        }

        private void WorldBossFightSuccess(object[] mess)
        {
            // Same ending as the fight loop, triggered by BossFightSuccessEvent.
            CombatUIController.Instance.ContinueNormalCombat();
            AdventureController.Instance.Show(ModuleEnum.WorldBoss);
            GetWorldBossRank();
        }

        /// <summary>
        /// 世界BOSS鼓舞弹出界面
        /// </summary>
        private void WorldBossInspire()
        {
            var boss_type = _model.WorldBossVO.inspire_type;
            // inspire_type 1 means a coin cost and any other value a diamond cost; the amount is
            // prefixed, so inspire_coin 50 becomes "50" followed by the coin text.
            var typeStr = boss_type == 1 ? LanguageSystem.Instance.getText("common", "coin") : LanguageSystem.Instance.getText("common", "diamond");
            typeStr = _model.WorldBossVO.inspire_coin + typeStr;
            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getReplaceTxt("WorldBossView", "inspire_consume", typeStr), LanguageSystem.Instance.getText("WorldBossView", "inspire"), () =>
            {
                AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_WorldBoss, AnalySdkValue.AdventureDetail_WorldBoss_Inspire);
                // InspireCallback receives the result: success plays the effect and redraws,
                // failure shows a message.
                WorldBossModel.Instance.RequestInspire(InspireCallback);
            }, null, false);
        }

    }
}
