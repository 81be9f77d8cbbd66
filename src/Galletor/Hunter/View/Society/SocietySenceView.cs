/*
 * Shows the society boss floors one at a time: the floor's rewards, who cleared it and when, and
 * whether its buff is lit, with arrows to step between floors and a button to fight. InitSence
 * gets the state from the server and InitWithJson takes it from JSON it is given; both store the
 * cleared floor, the clear records and the boss table, pick the floor to show, bind the buttons
 * and call SetLayer. _currentLayer is a zero-based index into _bossInfo, and floor number is
 * _currentLayer + 1. FightSence sends the fight request and gives the result to the combat UI,
 * then hands the reply to SocietyController.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    public partial class SocietySenceView : MonoBehaviour
    {
        public Text TitleText;
        public GameObject ItemGrid;

        public GameObject VipGO;
        public GameObject MoveGO;
        public GameObject PassUserInfoGO;
        public Text PassLevelText;
        public Text PassNameText;
        public ImgStrView PassBattleISV;
        public Text PassTimeText;
        public Text NotPassText;
        public Image PersonImg;
        public GameObject BuffInfoGO;

        public Button BattleBtn;
        public Button LeftBtn;
        public Button RightBtn;

        private SocietyVO _societyInfo;
        /// <summary>
        /// Boss table from StaticHttpData, one entry per floor; its Length sets the top index the
        /// right arrow can reach.
        /// </summary>
        private GuildBossVO[] _bossInfo;
        /// <summary>
        /// Clear records from the server's "sociatyFight" list; each has a "sociatyFightFloor" that
        /// SetPassInfo matches against _currentLayer + 1.
        /// </summary>
        private JsonData[] _passUserInfos;

        /// <summary>
        /// Zero-based floor index; ClickLeftBtn and ClickRightBtn keep it within 0 to
        /// _bossInfo.Length - 1.
        /// </summary>
        private int _currentLayer;
        /// <summary>
        /// Floor number from "sociatyFightFloor"; zero or less selects the last floor in InitSence
        /// and InitWithJson.
        /// </summary>
        private int _levelNow = 0;
        /// <summary>
        /// True after a move to a higher index (right arrow, InitWithJson), false after a move to a
        /// lower one.
        /// </summary>
        private bool _fromLeft = false;
        /// <summary>
        /// Set by SetPassInfo for the floor on show, then sent with the fight request in
        /// FightSence.
        /// </summary>
        private bool _hasPassSence = false;

        //=============================
        private void Awake()
        {
            // The killed marker sprite and the fixed labels are set once here, not each time a
            // floor is shown.
            var path = ResourceManager.GetPath(false, true, "Common/icon-yijisha");
            transform.Find("Mask/MoveGo/Img/KilledImage").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);

            var rewardsText = transform.Find("Mask/MoveGo/Text").gameObject;
            rewardsText.GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "SenceGetItem");

            var notPassText = transform.Find("Mask/MoveGo/Info/NotpassText").gameObject;
            notPassText.GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "noPass");

            // 增加属性提示
            transform.Find("Mask/MoveGo/BuffText/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyInfo", "SenceTips");
        }

        public void InitSence(SocietyVO info)
        {
            _societyInfo = info;
            // The callback does all the setup, so the buttons are bound and a floor is shown only
            // after the server replies.
            HTTP.JsonAct("?act=Sociaty.showFight", null, delegate(GameResponse ret)
            {
                _levelNow = (int)ret.data["sociatyFightFloor"];

                if (ret.data["sociatyFight"] != null)
                {
                    // If the key is null the array from an earlier call is kept.
                    _passUserInfos = ret.data["sociatyFight"].asList().ToArray();
                }

                _bossInfo = StaticHttpData.Instance.GetGulideBossByLvs();
                // Without a boss table nothing is bound or shown, so the arrows and fight button
                // keep their earlier listeners.
                if (_bossInfo == null)
                {
                    MLogger.LogError("Cant Find Society BOSS");
                    return;
                }

                // Floor 3 gives index 2; with no floor reported, ten bosses give index 9, the last
                // floor.
                if (_levelNow > 0)
                {
                    _currentLayer = _levelNow - 1;
                }
                else
                {
                    _currentLayer = _bossInfo.Length - 1;
                }

                BindBtn();
                SetLayer(false);

                // Tells the main society view the server data has arrived; only this server path
                // does this, InitWithJson does not.
                SocietyController.Instance.View.OnRefreshOfSeverData();
            }, true);
        }

        /// <summary>
        /// Same setup as InitSence but from JSON already in hand, with no request and no main view
        /// refresh.
        /// </summary>
        public void InitWithJson(SocietyVO info, JsonData data)
        {
            _societyInfo = info;
            _levelNow = (int)data["sociatyFightFloor"];
            _bossInfo = StaticHttpData.Instance.GetGulideBossByLvs();
            if (data["sociatyFight"] != null)
            {
                _passUserInfos = data["sociatyFight"].asList().ToArray();
            }
            if (_bossInfo == null)
            {
                MLogger.LogError("Cant Find Society BOSS");
                return;
            }

            if (_levelNow > 0)
            {
                _currentLayer = _levelNow - 1;
            }
            else
            {
                _currentLayer = _bossInfo.Length - 1;
            }

            BindBtn();

            // Marked as a move toward higher floors before the floor is shown.
            _fromLeft = true;
            SetLayer(true);
        }

        /// <summary>
        /// Finds the clear record for the floor on show and fills in or hides the clearer panel,
        /// the buff state and _hasPassSence.
        /// </summary>
        private void SetPassInfo()
        {
            JsonData passInfo = null;
            if (_passUserInfos != null)
            {
                // No break, so if two records share a floor the last one in the list is used.
                foreach (var user in _passUserInfos)
                {
                    if ((int)user["sociatyFightFloor"] == _currentLayer + 1)
                    {
                        passInfo = user;
                    }
                }
            }

            // Counts as not cleared when there are no records, when the index is not below the
            // record count (index 2 with two records), or when no record has this floor.
            if (_passUserInfos == null || _currentLayer >= _passUserInfos.Length || passInfo == null)
            {
                PassUserInfoGO.gameObject.SetActive(false);
                NotPassText.gameObject.SetActive(true);
                SetBuff(false);
                _hasPassSence = false;
                return;
            }

            _hasPassSence = true;

            PassUserInfoGO.gameObject.SetActive(true);
            NotPassText.gameObject.SetActive(false);

            SetBuff(true);

            var vip = (int)passInfo["viplv"];

            // The digit sprite is loaded by VIP level, for example "icon/VipNum/3"; level 0 shows
            // the VIP badge and any higher level shows VIP2.
            VipGO.transform.Find("Num/0").GetComponent<Image>().overrideSprite = ResourcesUtil.LoadSprite("icon/VipNum/" + vip);
            if (vip > 0)
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(false);
                VipGO.transform.Find("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.Find("VIP").gameObject.SetActive(true);
                VipGO.transform.Find("VIP2").gameObject.SetActive(false);
            }
            PassLevelText.text = string.Format("{0}级", passInfo["lv"]);
            PassNameText.text = passInfo["name"].GetType<System.String>();
            var fightVal = (int)passInfo["fightVal"];
            PassBattleISV.SetValue(fightVal, false, ImgStrView.PivotType.Left);

            // "ct" is a count of seconds since the Unix epoch, read as an int.
            var timeLong = (int)passInfo["ct"];

            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
            // Adding seven zeros multiplies the seconds by 10,000,000 to get TimeSpan ticks of 100
            // ns; 60 becomes 600000000 ticks, one minute.
            long lTime = long.Parse(timeLong + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            // The epoch is turned into local time first, so the date shown is in the device's time
            // zone.
            System.DateTime targetDt = startTime.Add(toNow);

            PassTimeText.text = LanguageSystem.Instance.getReplaceTxt("SocietySenceView", "PassTimeText", targetDt.Year, targetDt.Month, targetDt.Day);
        }

        /// <summary>
        /// Colors the buff label green and clears the icon's material when the buff is on;
        /// otherwise it uses grey text and a grey material, and it rebinds the tip button to match.
        /// </summary>
        private void SetBuff(bool hasBuff)
        {
            if (hasBuff)
            {
                BuffInfoGO.transform.Find("Text").GetComponent<Text>().color = new Color(0.34f, 0.95f, 0.04f);
                BuffInfoGO.transform.Find("Icon").GetComponent<Image>().material = null;

            }
            else
            {
                var mat = Resources.Load<Material>("Materials/Grey Material");
                BuffInfoGO.transform.Find("Text").GetComponent<Text>().color = new Color(0.7f, 0.7f, 0.7f);
                BuffInfoGO.transform.Find("Icon").GetComponent<Image>().material = mat;
            }

            var btn = BuffInfoGO.GetComponent<Button>();
            // Old listeners are removed so each click shows only the tip for the current hasBuff,
            // which the lambda captures.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                var str = LanguageSystem.Instance.getText("SocietySenceView", "stronger");
                if (hasBuff)
                {
                    str += LanguageSystem.Instance.getText("SocietySenceView", "activate");
                }
                else
                {
                    str += LanguageSystem.Instance.getText("SocietySenceView", "inactivate");
                }
                DialogSystem.Instance.ShowTipsDialog(str);
            });
        }

        /// <summary>
        /// Clears the reward grid, then adds an icon for gold and one for exp when each is above
        /// zero, and one for the item when item_id is not empty.
        /// </summary>
        private void SetItem()
        {
            DisplayUtils.DestoryAllChildren(ItemGrid.transform);

            //普通物品
            if (_bossInfo[_currentLayer].gold > 0)
            {
                var num = _bossInfo[_currentLayer].gold;
                var itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                itemIcon.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_gold_88x88", typeof(Sprite)) as Sprite;
                itemIcon.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                itemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", num);
            }
            if (_bossInfo[_currentLayer].exp > 0)
            {
                var num = _bossInfo[_currentLayer].exp;
                var itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                itemIcon.transform.Find("Image").GetComponent<Image>().overrideSprite = ResourcesUtil.Load("icon/common/icon_EXP_88x88", typeof(Sprite)) as Sprite;
                itemIcon.transform.Find("Image").GetComponent<Image>().SetNativeSize();
                itemIcon.transform.Find("NumText").GetComponent<Text>().text = string.Format("×{0}", num);
            }

            //One Time Item
            if (!string.IsNullOrEmpty(_bossInfo[_currentLayer].item_id))
            {
                var itemvo = new PackageInfoVO();
                // Int32.Parse throws if item_id is not a whole number.
                itemvo.itemId = Int32.Parse(_bossInfo[_currentLayer].item_id);
                var itemIcon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
                itemIcon.GetComponent<ItemIconView>().Init(itemvo, (vo, e) => { DialogSystem.Instance.ShowItemTipsDialog(vo, null, PropsController.PropsButton.NullBtn, null, 0, null, true); });
            }
        }

        /// <summary>
        /// Logs the button press to analytics, then asks the server to fight the society boss.
        /// </summary>
        private void FightSence()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.SocietyView, AnalySdkValue.SocietyView_BattleBtn);
            HTTP.JsonAct("?act=Sociaty.fight", null, (GameResponse ret) =>
            {
                var log = ret.data["fightResult"].GetType<Combat.Data.CombatLog>();
                // The coroutine runs on M6Main rather than this view, so hiding this view does not
                // stop it; the view is refreshed from the reply only when the combat UI calls
                // back.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSocietySenceData(log, _hasPassSence, () =>
                {
                    SocietyController.Instance.RefreshSocietySence(ret.data);
                }));
            }, true);
        }

        private void ClickLeftBtn()
        {
            // Already on the first floor; nothing changes.
            if (_currentLayer == 0)
            {
                return;
            }
            _fromLeft = false;
            _currentLayer--;
            SetLayer(true);
        }

        private void ClickRightBtn()
        {
            // Already on the last floor in the boss table; nothing changes.
            if (_currentLayer == _bossInfo.Length - 1)
            {
                return;
            }
            _fromLeft = true;
            _currentLayer++;
            SetLayer(true);
        }

        /// <summary>
        /// Both init paths call this, so each button's listeners are cleared first to keep one
        /// handler per click.
        /// </summary>
        private void BindBtn()
        {
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);

            BattleBtn.onClick.RemoveAllListeners();
            BattleBtn.onClick.AddListener(() =>
            {
                // The fight starts only after the player confirms in the dialog.
                DialogSystem.Instance.CombatJumpDialog(LanguageSystem.Instance.getText("SocietySenceView", "challenge"), FightSence);
            });
        }
    }
}
