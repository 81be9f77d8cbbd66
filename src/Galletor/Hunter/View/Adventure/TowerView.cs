/*
 * Shows one tower floor: its title, recommended damage, level requirement, boss portrait, top
 * damage ranking and award list, with prev/next navigation and a challenge button. SetData stores
 * a TowerVO and redraws; navigation reuses SetData with a VO cached in the shared model or fetched
 * from the server. A challenge passes a level check and a dialog, then asks the model for the
 * fight. While the fight plays, SetCombatInfo and RegisterAlarm keep an info panel updated through
 * a self-renewing alarm. The shared fields _secondDamage, startTime and startUpdate drive that
 * panel until the playback callback clears them.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.CombatUI;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure{
    public class TowerView : MonoBehaviour
    {
        /// <summary>
        /// Read once for the class, so every TowerView shares this model, and its CurTowerId
        /// decides which floor may be challenged.
        /// </summary>
        private static readonly TowerModel _model = TowerModel.Instance;
        /// <summary>
        /// 炼狱Boss称号
        /// </summary>
        public Text Txt_Title;
        public Image Img_Monster;
        /// <summary>
        /// 0:第X名 Y伤
        /// 1:第一名 X伤
        /// </summary>
        public Text[] Txt_List;
        public Button Btn_Prev;
        public Button Btn_Next;
        public Button Btn_Challenge;
        public ImgStrView ISV_Commend;
        public Transform Tf_AwardList;
        public Text LevelLimitText;
        /// <summary>
        /// 品质颜色
        /// </summary>
        private readonly string[] qualityColor = new string[] { "#FFFFFF", "#57F10B", "#3F90FF", "#E30BFD", "#FF7800", "#FF7800" };
        private TowerVO _towerVO;
        /// <summary>
        /// Damage from the last fight reply; SetCombatInfo shows it with a small random spread, and
        /// it returns to zero when playback ends.
        /// </summary>
        private int _secondDamage;
        private int startTime;
        void Awake()
        {
            // Labels are found by child path, so renaming these prefab children makes Find return
            // null and GetComponent throw.
            Transform t = transform;
            t.Find("Content/Btn_Challenge/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "zi-tiaozhan-red");        
            t.Find("Content/LevelLimit/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("activity", "level limit");  
            t.Find("Content/Recommend/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Adventure", "battlenum limit");        

        }
        void Start()
        {
            // Listeners are added once here while SetData may run many times, so each button keeps
            // a single handler.
            Btn_Prev.onClick.AddListener(PrevTower);
            Btn_Next.onClick.AddListener(NextTower);
            Btn_Challenge.onClick.AddListener(clickBattleBtn);
        }
        /// <summary>
        /// A null VO is tolerated: SetButton returns early and UpdateView hides the whole view.
        /// </summary>
        public void SetData(TowerVO towerVO)
        {
            _towerVO = towerVO;
            SetButton();
            UpdateView();
        }
        void clickBattleBtn()
        {
            TowerConfig tc = _towerVO.TowerConfig; //当前塔的配置
            // Example: a level 30 tower and a level 29 player get only the not-enough-level
            // notice; at level 30 the jump dialog opens with TowerFight as its callback.
            if (UserModel.Instance.Level >= tc.level)
            {
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("TowerView", "sybztz"), TowerFight);
            }
            else
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "level not enough"));
            }
        }
        void UpdateView()
        {
            if (_towerVO == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            Txt_Title.text = string.Format(LanguageSystem.Instance.getText("TowerView", "sybzc"), _towerVO.TowerConfig.id);
            ISV_Commend.SetValue(_towerVO.TowerConfig.damage_desc);
            // Red only when the tower level is above the player's, so equal levels show green.
            string curlv = (_towerVO.TowerConfig.level > UserModel.Instance.Level) ? "#E41401" : "#57F10B";
            LevelLimitText.text = string.Format("<color={0}>{1}{2}</color>", curlv, _towerVO.TowerConfig.level, LanguageSystem.Instance.getText("common", "level"));
            Img_Monster.sprite = ResourcesUtil.LoadSprite("icon/head/74X74/" + StaticHttpData.Instance.GetNpc(_towerVO.TowerConfig.npc_id).icon);
            string rank, desc;
            TowerRankVO[] rankVOs = _towerVO.list;
            // Slots past the end of the server ranking show the same placeholder for both name and
            // damage; with one rank and three slots, the last two slots show it.
            for (int i = 0; i < Txt_List.Length; i++)
            {
                if (i < rankVOs.Length)
                {
                    TowerRankVO rankVO = rankVOs[i];
                    rank = string.Format("<color={0}>{1}</color>", "#ff7800", rankVO.name);
                    desc = string.Format("<color={0}>{1}</color>", "#ff7800", rankVO.damage);
                }
                else
                {
                    rank = desc = string.Format("<color={0}>{1}</color>", "#4FDD09", LanguageSystem.Instance.getText("TowerView", "dd"));
                }
                Txt_List[i].text = string.Format(LanguageSystem.Instance.getText("TowerView", "ms"), rank, desc);
            }
            //奖励
            DisplayUtils.DestoryAllChildren(Tf_AwardList);
            // Entries are "id_count" or "id_count_level" joined by ';'. For example,
            // "1001_2;2002_1_5" gives item 1001 ×2 at level 0 and item 2002 ×1 at level 5. A blank
            // entry, such as one after a trailing ';', ends the loop, so nothing after it is
            // shown.
            string[] items = _towerVO.TowerConfig.item.Split(';');
            foreach (string itemStr in items)
            {
                if (itemStr.Trim().Length == 0) break;
                string[] t = itemStr.Split('_');
                int itemID = int.Parse(t[0]);
                int itemNum = int.Parse(t[1]);
                int itemLv = t.Length == 3 ? int.Parse(t[2]) : 0;
                AwardItem aw = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                aw.SetData(itemID, itemNum, itemLv, false);
            }
            // Currency and exp tiles follow the items and appear only for amounts above zero.
            if (_towerVO.TowerConfig.gold > 0)
            {
                AwardItem aw = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                aw.SetOtherData("gold", _towerVO.TowerConfig.gold);
            }
            if (_towerVO.TowerConfig.diamond > 0)
            {
                AwardItem aw = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                aw.SetOtherData("diamond", _towerVO.TowerConfig.diamond);
            }            

            if (_towerVO.TowerConfig.exp > 0)
            {
                AwardItem aw = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList).GetComponent<AwardItem>();
                aw.SetOtherData("EXP", _towerVO.TowerConfig.exp);
            }

            // Only the model's current floor can be challenged; browsing to any other floor hides
            // the button.
            if (_towerVO.TowerConfig.id == _model.CurTowerId)
                Btn_Challenge.gameObject.SetActive(true);
            else
                Btn_Challenge.gameObject.SetActive(false);
        }
        void PrevTower()
        {
            RequestTower(_towerVO.TowerConfig.pre_id);
        }
        void NextTower()
        {
            RequestTower(_towerVO.TowerConfig.next_id);
        }

        private void RequestTower(int towerId)
        {
            // Ids of zero or below mean there is no neighbour, matching how SetButton hides the
            // arrows.
            if (towerId <= 0) return;
            TowerVO towerVO = _model.GetTowerVO(towerId);
            if (towerVO != null)
            {
                SetData(towerVO);
            }
            else
            {       
                // On a cache miss the server is asked for that floor. The callback reads the model
                // again with the captured towerId and raises an event carrying the adventure
                // controller's view.
                _model.RequestMain(delegate()
                {
                    SetData(_model.GetTowerVO(towerId));
                    EventManager.Instance.TriggerEvent(EventKey.OnDialogShowByServerData, Controller.Adventure.AdventureController.Instance.View);
                }, towerId);
            }
        }
        void SetButton()
        {
            if (_towerVO == null) return;
            Btn_Prev.gameObject.SetActive(_towerVO.TowerConfig.pre_id > 0);
            Btn_Next.gameObject.SetActive(_towerVO.TowerConfig.next_id > 0 );

        }
        void TowerFight()
        {
            // Returns silently when the combat controller reports that a special combat cannot
            // start now.
            if (!CombatUIController.Instance.CanCombatSpecial)
            {
                return;
            }

            AnalySDKManager.TrackEvent(AnalySdkKey.AdventureDetail_Tower, AnalySdkValue.AdventureDetail_Tower_FightClick); //耳麦-炼狱-挑战
            // Playback runs as a coroutine hosted by M6Main. Unity runs a coroutine up to its
            // first yield, after which the assignments below seed the info panel. When playback
            // ends, a win (fightResult.win == 1) opens the reward dialog for the model's current
            // tower, and the fields are cleared so the alarm chain stops.
            _model.RequestFight(delegate(TowerFightVO tfv)
            {
                //抓取战斗数据播放战斗
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveTowerData(tfv.fightResult, delegate()
                {
                    if (tfv.fightResult.win == 1)
                        DialogSystem.Instance.Show(TowerWinDialog.Create(_model.CurTowerVO.TowerConfig, tfv)); //显示获得奖励 
                    startUpdate = false;
                    _secondDamage = 0;
                    startTime = 0;
                }));


                _secondDamage = tfv.damage;
                startTime = TimeManager.NowServer;
                startUpdate = true;
                SetCombatInfo();
            });
        }
        void SetCombatInfo()
        {
            // Outside combat nothing is drawn and no alarm is registered, which ends the refresh
            // chain.
            if (CombatUIController.Instance.CurCombatType == CombatType.None)
            {
                return;
            }
            string info = string.Empty;
            info += string.Format(LanguageSystem.Instance.getText("TowerView", "jy"), _towerVO.TowerConfig.exp);
            info += string.Format(LanguageSystem.Instance.getText("TowerView", "jb"), _towerVO.TowerConfig.gold);
            // Only the first ';' entry is shown; its third part is shown as level, otherwise the
            // second as count.
            string[] items = _towerVO.TowerConfig.item.Split(';')[0].Split('_');
            // The first entry must exist and parse; its item's quality indexes qualityColor.
            ItemVO item = StaticHttpData.Instance.GetItem(int.Parse(items[0]));
            if (items.Length == 3)
                info += string.Format(LanguageSystem.Instance.getText("TowerView", "hdwp"), qualityColor[item.quality], item.name, items[2]); //等级
            else
                info += string.Format(LanguageSystem.Instance.getText("TowerView", "hdwpc"), qualityColor[item.quality], item.name, items[1]); //数量
            info += "\n";
            // The fight damage is scaled by a random factor in [0.98, 1.02] and truncated, so
            // 10000 shows between 9800 and 10200 and changes on every refresh.
            int s = (int)(_secondDamage * UnityEngine.Random.Range(0.98f, 1.02f));
            // A value strictly above the recommended damage picks the "tjms" text; an equal or
            // lower value picks "tjms2".
            if (s > _towerVO.TowerConfig.damage_desc)
                info += string.Format(LanguageSystem.Instance.getText("TowerView", "tjms"), _towerVO.TowerConfig.damage_desc);
            else
                info += string.Format(LanguageSystem.Instance.getText("TowerView", "tjms2"), _towerVO.TowerConfig.damage_desc);
            info += string.Format(LanguageSystem.Instance.getText("TowerView", "dqms"), s);
            CombatUIController.Instance.SetInfoPanel(LanguageSystem.Instance.getText("TowerView", "sybzjl"), info);
            RegisterAlarm();
        }
        Alarm alarm;
        private bool startUpdate = false;
        private void RegisterAlarm()
        {
            // The pending alarm is dropped first so at most one refresh is queued.
            if (alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(alarm);
            }
            // Once startUpdate is false, the refresh that is running schedules nothing more.
            if (!startUpdate) return;
            // Example: with startTime 100 the alarm is set at 101000; when it fires, startTime
            // becomes 101 and the next alarm is set at 102000.
            alarm = new Alarm((startTime+1) * 1000L, delegate()
            {
                startTime = startTime + 1;
                SetCombatInfo();
            });
            TimeManager.Instance.RegisterAlarm(alarm);
        }
    }
}
