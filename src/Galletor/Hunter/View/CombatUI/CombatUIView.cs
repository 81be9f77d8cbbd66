/*
 * Runs the in-combat HUD. It localizes its button labels on load and, once every 20 frames, cycles
 * a "loading" caption through four texts. Each time it is shown or hidden, it switches a set of
 * shared HUD buttons on or off. While it is shown, a coroutine counts down the remaining time of
 * the special-bag activity once per second on the HUD's special button and makes the label flicker
 * once under a day remains. A separate fade loop pulses the activity "new" icon: two methods keep
 * calling each other until isShow is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using DG.Tweening;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.CombatUI
{
    [RequirePrefab("GUI/CombatUI/CombatUIView")]
    public class CombatUIView : SceneBase
    {
        /// <summary>
        /// 任务按钮
        /// </summary>
        public Button Daliytasks;
        /// <summary>
        /// 加速按钮
        /// </summary>
        public Button AccelerateBtn;
        /// <summary>
        /// 组队按钮
        /// </summary>
        public Button InviteBtn;
        /// <summary>
        /// 选择关卡按钮
        /// </summary>
        public Button FightBossBtn;
        /// <summary>
        /// 聊天按钮
        /// </summary>
        public Button ChatBtn;
        public Button ExpBtn;
        /// <summary>
        /// 社会buff
        /// </summary>
        public Button SocietyBuffIcon;
        /// <summary>
        /// 退出战斗按钮
        /// </summary>
        public Button ExitBtn;
        /// <summary>
        /// 活动->冲榜按钮
        /// </summary>
        public Button RankActiviBtn;
        /// <summary>
        /// 界面移动按钮
        /// </summary>
        public Button MoveBtn;
        public Button Ranking;               //天榜入口
        public Button TaskBtn;               //任务界面
        public Button AllRanking;            //天榜界面

        public Button AllEmailBtn;            //邮箱界面
        public Button FriendsBtn;            //好友界面

        public GameObject BottonGO;          //底部按钮组（聊天\冲榜\移动\邮箱）根节点
        public GameObject UnlockSystem;

        private List<MailVo> MailList = new List<MailVo>();
        //QQ登入红点按钮
        public GameObject MainTask;
        //活动下的红点icon
        public Image _NewIcon;
        private bool isShow = false;
        /// <summary>
        /// 信息面板
        /// </summary>
        public GameObject InfoPanelGO;
        public Text InfoTitle;
        public Text InfoText;
        public MyText TowardsText;

        /// <summary>
        /// Activity end time, copied from TimeManager.overTime at the start of each countdown; the
        /// remaining seconds are this value minus the server's current time.
        /// </summary>
        int overTime;//倒计时--秒

        /// <summary>
        /// The four localized caption frames that Update cycles through; Awake rebuilds the array,
        /// and because it is static every instance shares it.
        /// </summary>
        public static string[] aa = null;

        /// <summary>
        /// Static frame-cycle state for Update: i is the caption index (0..aa.Length-1) and j
        /// counts frames. Both are shared by every instance.
        /// </summary>
        public static int i = 0;
        public static int j = 0;
        /// <summary>
        /// Each label is found by a fixed child path under the prefab, so renaming or moving any of
        /// these children makes its Find call return null.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();     
            isHideCombat = false;
            string headPath = ResourceManager.GetPath(false, true, "CombatUI/icon_chongbang");
            RankActiviBtn.GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(headPath);
            CachedTransform.Find("ExitBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "tuichutiaozhan");
            CachedTransform.Find("Bottom/AccelerateBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button","kuaisuzhandou");
            CachedTransform.Find("Bottom/InviteBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "yaoqingzudui");
            CachedTransform.Find("FightBossBtn/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "guankaxuanze");
            CachedTransform.Find("Bottom/ChatBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "chat");
            CachedTransform.Find("Bottom/icon_ranking/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "tianbang");
            CachedTransform.Find("Bottom/FriendBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "haoyou");
            CachedTransform.Find("Bottom/AllEmailBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "youjian");
            CachedTransform.Find("Bottom/TaskBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "renwu");
            CachedTransform.Find("Bottom/AllRankBtn/Text").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "bangdan");
            // The array must hold at least one entry, because Update indexes it and wraps at
            // aa.Length.
            aa = new string[]{ LanguageSystem.Instance.getText("combatUI", "load")
                ,LanguageSystem.Instance.getText("combatUI", "loadi")
                ,LanguageSystem.Instance.getText("combatUI", "loadin")
                ,LanguageSystem.Instance.getText("combatUI", "loading")};
        }
        /// <summary>
        /// Because of the 20-frame gate, at 60 fps the caption changes about three times a second,
        /// so a full cycle of four frames takes about 1.3 s.
        /// </summary>
        public void Update()
        {
            // j keeps counting even while the caption is hidden, so the first change after it
            // reappears can come in fewer than 20 frames.
            j +=1;
            if (TowardsText.IsActive())
            {
                if (j % 20 == 0)
                {
                    TowardsText.text = aa[i];
                    j = 0;
                    i +=1;
                }
                // The wrap happens right after the increment, so i never reaches aa.Length when it
                // is used as an index.
                if (i == aa.Length)
                    i = 0;
            }
        }
        /// <summary>
        /// Each CheckTo...(true) call here has a matching (false) call in OnHide; keep the two
        /// lists in step when adding a HUD button.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            HUDController.Instance.OpenOtherPanel();
            HUDController.Instance.CheckToGift(true);
            HUDController.Instance.CheckToFirstRechargeBtn(true);
            HUDController.Instance.CheckToLuckButtonBtn(true);
            HUDController.Instance.CheckToTurnTableBtn(true);
            HUDController.Instance.CheckToGodheadRoomBtn(true);
            HUDController.Instance.View.Btn_MonthCard.gameObject.SetActive(ActivitySwitch.Instance.GetSwitch(ActivityTypeMenu.MonthCard));
            if (HUDController.Instance.isRedBagTime)
            {
                HUDController.Instance.ShowRedBagIcon(true);
            }
            // The special button is not switched on directly; the countdown coroutine decides
            // whether it is visible.
            ShowCheckToSpeciaBtn();
        }

        /// <summary>
        /// This also hides the special and month-card buttons. The countdown coroutine has no
        /// explicit stop, however: if it keeps running, it sets the special button active again on
        /// its next tick.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            HUDController.Instance.CheckToGodheadRoomBtn(false);
            HUDController.Instance.CheckToGift(false);
            HUDController.Instance.CheckToTurnTableBtn(false);
            HUDController.Instance.CheckToFirstRechargeBtn(false);
            HUDController.Instance.CheckToLuckButtonBtn(false);

            HUDController.Instance.ShowRedBagIcon(false);
            HUDController.Instance.View.SpecialBtn.gameObject.SetActive(false);
            HUDController.Instance.View.Btn_MonthCard.gameObject.SetActive(false);
        }

        /// <summary>
        /// Starts a new countdown on each call, so showing the view again starts another coroutine
        /// alongside any that is still running.
        /// </summary>
        public void ShowCheckToSpeciaBtn()
        {
            StartCoroutine(changeTime());
        }

        /// <summary>
        /// 显示活动剩余时间  赠送专属礼包活动时间
        /// </summary>
        IEnumerator<WaitForSeconds> changeTime()
        {
            overTime = TimeManager.overTime;
            // "loginTime" is the current server time, as returned by GetSpecialGiftTime.
            int loginTime = GetSpecialGiftTime();

            if (ActivitySwitch.Instance.GetSwitch(ActivityTypeMenu.SpecialBag))
            {
                if (loginTime < overTime)
                {
                    // Example: with overTime 1,000,000 and a server time of 909,939, the countdown
                    // starts at 90,061 seconds.
                    int actResidueTime = overTime - loginTime;
                    // The button is set active again on every tick, so it stays visible for as
                    // long as the countdown runs.
                    while (actResidueTime > 0)
                    {
                        HUDController.Instance.View.SpecialBtn.gameObject.SetActive(true);

                        yield return new WaitForSeconds(1f);
                        actResidueTime--;
                        // The remaining seconds are written to PlayerPrefs under "time" on every
                        // tick.
                        PlayerPrefs.SetInt("time", actResidueTime);

                        // The format is hours:minutes:seconds, and hours are not folded into days.
                        // For example, 90,061 seconds gives 90061/3600 = 25, (90061/60)%60 = 1 and
                        // 90061%60 = 1, which shows as "25:01:01".
                        HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().text = string.Format("{0:d2}:{1:d2}:{2:d2}", actResidueTime /60/60, actResidueTime / 60 % 60, actResidueTime % 60);

                        // With 86,400 seconds or less remaining, a new flicker coroutine starts on
                        // every one-second tick.
                        if (actResidueTime <= 86400)//小于1天     让文字 闪烁
                        {
                            //播放动画
                            StartCoroutine(flicker());
                        }
                    }
                    HUDController.Instance.View.SpecialBtn.gameObject.SetActive(false);
                }
                else
                {
                    HUDController.Instance.View.SpecialBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                HUDController.Instance.View.SpecialBtn.gameObject.SetActive(false);
            }


        }

        /// <summary>
        /// The flicker fades the label out and turns it white over 0.1 s. After 0.4 s it fades it
        /// back in, red, over 0.1 s, so each call makes one blink that fits inside the one-second
        /// tick.
        /// </summary>
        private IEnumerator<WaitForSeconds> flicker()
        {
            if (HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>() != null)
            {
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOFade(0, 0.1f);
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOColor(Color.white, 0.1f);
                yield return new WaitForSeconds(0.4f);

                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOFade(1, 0.1f);
                HUDController.Instance.View.SpecialBtn.transform.Find("Text").GetComponent<Text>().DOColor(Color.red, 0.1f);
                yield return new WaitForSeconds(0.05f);
            }
        }

        public int GetSpecialGiftTime()
        {
            int now = TimeManager.NowServer;
            return now;
        }

        /// <summary>
        /// Marks the icon as showing and starts the fade loop with a fade-out. The loop then
        /// alternates on its own through the OnComplete callbacks.
        /// </summary>
        public void ShowNewNIcon()
        {
            if (_NewIcon == null)
                return;
            isShow = true;
            _NewIcon.gameObject.SetActive(true);
            HideIconFunc();
        }


        /// <summary>
        /// Only clears the flag and hides the icon. A fade that is already running still finishes,
        /// and its callback then takes the non-looping branch, which ends the loop.
        /// </summary>
        private void HideNewNIcon()
        {
            if (_NewIcon == null)
                return;
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fades the icon and its first child's Text to full opacity over 1 s, then hands back to
        /// HideIconFunc. This repeats while isShow is true.
        /// </summary>
        void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1, 1f).OnComplete(HideIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 1f);
            }
            else
            {
                _NewIcon.DOFade(1, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0f);
            }
        }

        /// <summary>
        /// Fades the icon and its first child's Text out over 1 s and chains to ShowIconFunc, so
        /// each full pulse takes 2 s.
        /// </summary>
        void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0, 1f).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 1f);
            }
            else
            {
                // Once the loop has ended, the image is set opaque at once and its text
                // transparent, and no further callback is queued.
                _NewIcon.DOFade(1, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0f);
            }
        }
    }
}
