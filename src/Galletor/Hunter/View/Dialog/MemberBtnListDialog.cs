/*
 * Shows a small pop-up menu of actions on a society member and reports which action was picked.
 * Init stores the caller's callback, positions the menu next to a screen point, greys out buttons
 * the caller disallows, hides buttons the caller does not want shown, and then wires each button.
 * Each button handler passes its ButtonName to the callback and then closes the dialog, so the
 * menu handles exactly one choice. Awake fills the button labels from the language tables before
 * Init runs.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Society;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Society/MemberBtnList")]
    public class MemberBtnListDialog : DialogBase
    {
        /// <summary>
        /// Inspector-assigned buttons; Init reads the canUse and showBtns arrays against them in
        /// this declared order.
        /// </summary>
        public Button ViewInfoBtn, UpPostBtn, LowPostBtn, KickBtn, AddFriendBtn, ViewSkillBtn;

        /// <summary>
        /// Optional receiver for the chosen action; every handler checks it for null before calling
        /// it.
        /// </summary>
        private Action<ButtonName> _CallBack;

        /// <summary>
        /// canUse, when given, must hold at least six entries, one per button in field order.
        /// showBtns may be shorter than six, and buttons past its end keep their current
        /// visibility, but it must not be longer than six or the index into the local array goes
        /// out of range.
        /// </summary>
        public void Init(Vector3 pos, bool[] canUse, Action<ButtonName> CallBack, bool[] showBtns = null)
        {
            _CallBack = CallBack;
            GetPosition(pos);
            if (canUse != null)
            {
                SetBtnUse(ViewInfoBtn, canUse[0]);
                SetBtnUse(UpPostBtn, canUse[1]);
                SetBtnUse(LowPostBtn, canUse[2]);
                SetBtnUse(KickBtn, canUse[3]);
                SetBtnUse(AddFriendBtn, canUse[4]);
                SetBtnUse(ViewSkillBtn, canUse[5]);
            }
            if (showBtns != null)
            {
                Button[] btn = new Button[]{ViewInfoBtn, UpPostBtn, LowPostBtn, KickBtn, AddFriendBtn , ViewSkillBtn};
                for (int i = 0; i < showBtns.Length; i++)
                {
                    btn[i].gameObject.SetActive(showBtns[i]);
                }
            }

            ViewInfoBtn.onClick.AddListener(ViewInfo);
            UpPostBtn.onClick.AddListener(UpPost);
            LowPostBtn.onClick.AddListener(LowPost);
            KickBtn.onClick.AddListener(Kick);
            AddFriendBtn.onClick.AddListener(AddFriend);
            ViewSkillBtn.onClick.AddListener(ViewSkill);
        }
        /// <summary>
        /// Converts the screen-space point into canvas units and anchors the menu there. The ratio
        /// is canvas size over screen size: with a 1920x1080 canvas on a 960x540 screen the
        /// multiplier is 2, so a click at (400,300) becomes (800,600).
        /// </summary>
        private void GetPosition(Vector3 _pos)
        {
            Vector2 csize = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
            Vector3 multiple = new Vector3(csize.x / Screen.width, csize.y / Screen.height);
            Vector3 pos = new Vector3(_pos.x * multiple.x,_pos.y * multiple.y);
            // The right-hand bound, Screen.width times the multiplier, equals the canvas width.
            // The menu's width is added to the point to test whether it would run past that edge.
            if (pos.x + transform.Find("MemberBtnList").GetComponent<RectTransform>().rect.width > Screen.width * multiple.x)
            {
                // A pivot x of 1.1 puts the menu's right edge a little left of the point, so an
                // overflowing menu opens to the left. The 0.7 on y places most of the menu below
                // the point.
                transform.Find("MemberBtnList").GetComponent<RectTransform>().pivot = new Vector2(1.1f, 0.7f);
            }
            else
            {
                // A pivot x of -0.1 puts the left edge slightly right of the point, so the menu
                // opens to the right.
                transform.Find("MemberBtnList").GetComponent<RectTransform>().pivot = new Vector2(-0.1f, 0.7f);
            }

            // In this mode the computed position is discarded and the menu is centred in its
            // parent through a centred pivot, anchors and zero offset.
            if (M6Main.Instance.IsPrilerelTV)
            {
                transform.Find("MemberBtnList").GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
                transform.Find("MemberBtnList").GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
                transform.Find("MemberBtnList").GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
                transform.Find("MemberBtnList").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            else
            {
                transform.Find("MemberBtnList").GetComponent<RectTransform>().anchoredPosition = pos;
            }




        }
        /// <summary>
        /// Disabled buttons are also drawn grey by swapping in a grey material and greying the
        /// label, so they look unavailable as well as being unclickable.
        /// </summary>
        private void SetBtnUse(Button btn, bool use)
        {
            btn.interactable = use;
            if (use)
            {
                // A null material returns the image to the default UI material and clears any grey
                // set by an earlier call.
                btn.GetComponent<Image>().material = null;
                btn.transform.Find("Image").GetComponent<MyText>().SetGrey(false);
            }
            else
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                btn.GetComponent<Image>().material = material;
                btn.transform.Find("Image").GetComponent<MyText>().SetGrey(true);
            }
        }
        public enum ButtonName
        { ViewInfo, UpPost, LowPost, Kick, AddFriend,ViewSkill }
        private void ViewInfo()
        {
            if (_CallBack != null) { _CallBack(ButtonName.ViewInfo); }
            close();
            
        }
        private void UpPost()
        {
            if (_CallBack != null) { _CallBack(ButtonName.UpPost); }
            close();
        }
        private void LowPost()
        {
            if (_CallBack != null) { _CallBack(ButtonName.LowPost); }
            close();
        }
        private void Kick()
        {
            if (_CallBack != null) { _CallBack(ButtonName.Kick);}
            close();
        }
        private void AddFriend()
        {
            if (_CallBack != null) { _CallBack(ButtonName.AddFriend); }
            close();
        }
        private void ViewSkill()
        {
            if (_CallBack != null) { _CallBack(ButtonName.ViewSkill); }
            close();
        }

        /// <summary>
        /// The flag is set before base.Awake, so it is already in place when the base dialog setup
        /// runs.
        /// </summary>
        protected override void Awake()
        {
            base.isClickMaskClose = true;
            base.Awake();
            transform.Find("MemberBtnList/ViewInfoBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "chakanxinxi");
            transform.Find("MemberBtnList/UpPostBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "tishengzhiwei");
            transform.Find("MemberBtnList/LowPostBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "jiangdiwanjia");
            transform.Find("MemberBtnList/KickBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "kaichuwanjai");
            transform.Find("MemberBtnList/AddFriendBtn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "tianjiahaoyou");
        }
        /// <summary>
        /// Builds and shows a new instance through MonoView.Create and returns the request, so the
        /// caller can reach the view and call Init on it.
        /// </summary>
        public CreateViewRequest<MemberBtnListDialog> Create()
        {
            CreateViewRequest<MemberBtnListDialog> p = Framework.MonoView.Create<MemberBtnListDialog>();
            p.View.Show();
            return p;
        }
    }
}
