/*
 * Marks a button with an attention cue when ShowIconTipsController asks for it. While enabled, the
 * item subscribes to the controller's show, hide and refresh events and registers itself under
 * BtnName. The show and hide events carry lists of ButtonName values, whose names are compared
 * with BtnName. ShowType picks the cue: HUDNew pulses a "newIcon" child in and out, while
 * NormalBtn and BtnWithIcon play a UV sprite effect through UIUVEffectItem, each with its own
 * texture. isShow tracks whether a cue is on and turns repeated show or hide calls into no-ops.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Common;

namespace Galletor.Hunter.View.Common
{
    public partial class ShowTipsIconItem : MonoBehaviour
    {
        public enum ShowIconType
        {
            HUDNew,
            ShortBtn,           //需要显示的按钮是短条形的
            NormalBtn,          //需要显示的按钮是正常的
            LongBtn,            //需要显示的按钮是长条形的
            BtnWithIcon,        //带有图标的按钮
        }
        //显示图标的按钮枚举名字
        public ShowIconType ShowType;
        /// <summary>
        /// Must equal the name of a ShowIconTipsController.ButtonName member, because matching is
        /// done by the enum's ToString.
        /// </summary>
        public string BtnName;

        /// <summary>
        /// 是否被显示
        /// </summary>
        private bool isShow;

        /// <summary>
        /// Assigned only for HUDNew, when ShowTipsIcon looks up the newIcon child; it stays null
        /// for other types.
        /// </summary>
        private Image _NewIcon;

        //不要删掉这个变量的值，不能删除
        private bool isfirst = true;

        /// <summary>
        /// 当前界面需要显示的按钮，有更新时被调用
        /// </summary>
        /// <param name="ChangeList"></param>
        private void GetChangeSign(ShowIconTipsController.ButtonName[] ChangeList)
        {
            if (isShow)
            {
                return;
            }

            // Only the first match matters, so the loop stops there; a cue that is already shown
            // ignores the event through the guard above.
            for (int i = 0; i< ChangeList.Length; i++)
            {
                if (ChangeList[i].ToString() == BtnName)
                {
                    ShowTipsIcon();
                    break;
                }
            }
        }

        /// <summary>
        /// 当前界面取消显示的按钮，有更新时被调用
        /// </summary>
        /// <param name="ChangeList"></param>
        private void GetHideSign(ShowIconTipsController.ButtonName[] ChangeList)
        {
            if (!isShow)
            {
                return;
            }

            for (int i = 0; i < ChangeList.Length; i++)
            {
                if (ChangeList[i].ToString() == BtnName)
                {
                    HideIcon();
                    break;
                }
            }
        }

        /// <summary>
        /// 显示感叹号或NEW
        /// </summary>
        private void ShowTipsIcon()
        {
            if (BtnName == "HUD_ActivityBtn")
            {
                Debug.LogError("111");
            }

            // Every show request after the first asks the controller to announce a new icon. The
            // very first request only clears the flag, whether or not it ends up showing anything.
            if (!isfirst)
            {
                ShowIconTipsController.Instance.HasNewIconShow();
            }
            isfirst = false;
            if (isShow)
            {
                return;
            }
            // ShortBtn and LongBtn have no case, so for them nothing is shown and isShow stays
            // false.
            switch (ShowType)
            {
                case ShowIconType.HUDNew:
                    // Without a newIcon child, _NewIcon is null and ShowNewNIcon returns without
                    // setting isShow, so a later event tries again.
                    _NewIcon = transform.Find("newIcon") == null ? null : transform.Find("newIcon").GetComponent<Image>();
                    ShowNewNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    showNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    showIconBtnIcon();
                    break;
            }
        }

        /// <summary>
        /// 当有新的情况出现时，刷新当前图标
        /// </summary>
        private void RestartIcon()
        {
            if (BtnName == "HUD_ActivityBtn")
            {
                Debug.LogError("111");
            }
            // Hidden cues are left hidden, so a HasNewIcon event never turns one on.
            if (!isShow)
            {
                return;
            }
            switch (ShowType)
            {
                case ShowIconType.HUDNew:
                    RestartNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    restartNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    restartIconBtnIcon();
                    break;
            }
        }

        /// <summary>
        /// 隐藏图标
        /// </summary>
        private void HideIcon()
        {
            if (!isShow)
            {
                return;
            }
            switch (ShowType)
            {
                case ShowIconType.HUDNew:
                    HideNewNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    hideNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    hideIconBtnIcon();
                    break;
            }
        }

        private void ShowNewNIcon()
        {
            if (BtnName == "HUD_ActivityBtn")
            {
                Debug.LogError("111");
            }
            if (_NewIcon == null || isShow)
            {
                return;
            }
            // isShow is set before the fade starts so that HideIconFunc takes its looping branch.
            isShow = true;

            _NewIcon.gameObject.SetActive(true);

            // Starts the pulse. HideIconFunc fades the image and its first child Text to 0 over
            // one second. ShowIconFunc then fades them back to 1 over one second and calls
            // HideIconFunc again, giving a two-second cycle that repeats while isShow is true.
            HideIconFunc();
        }

        private void HideNewNIcon()
        {
            if (_NewIcon == null)
            {
                return;
            }
            // Clearing isShow ends the pulse: the next completed fade takes the zero-duration
            // branch instead of scheduling another cycle.
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }

        private void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1, 1f).OnComplete(HideIconFunc);
                // Requires the first child of newIcon to carry a Text component.
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 1f);
            }
            else
            {
                _NewIcon.DOFade(1, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1, 0f);
            }
        }

        private void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0, 1f).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 1f);
            }
            else
            {
                _NewIcon.DOFade(1, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0f);
            }
        }

        /// <summary>
        /// 正常界面按钮，并且按钮是一张图显示背景
        /// </summary>
        private void showNormalBtnIcon()
        {
            if (isShow)
            {
                return;
            }
            isShow = true;
            // Requires a UIUVEffectItem on this same object; the texture is loaded from Resources
            // on every show.
            UIUVEffectItem uvEffect = gameObject.GetComponent<UIUVEffectItem>();
            Texture2D m_atlas = Resources.Load<Texture2D>("VFX/Textures/u_bt_1");
            uvEffect.SetConfig(m_atlas, 4, 4, new Vector3(2, 2, 2), 16, 15, true, false);
            uvEffect.Show();
        }

        /// <summary>
        /// 隐藏特效
        /// </summary>
        private void hideNormalBtnIcon()
        {
            if (!isShow)
            {
                return;
            }
            isShow = false;
            UIUVEffectItem uvEffect = gameObject.GetComponent<UIUVEffectItem>();
            uvEffect.DestoryEffect();
        }
        /// <summary>
        /// 刷新特效
        /// </summary>
        private void restartNormalBtnIcon()
        {
            if (!isShow)
            {
                return;
            }
            UIUVEffectItem uvEffect = gameObject.GetComponent<UIUVEffectItem>();
            // Tears down the running effect and rebuilds it with the same texture and settings as
            // showNormalBtnIcon, leaving isShow true.
            uvEffect.DestoryEffect();
            Texture2D m_atlas = Resources.Load<Texture2D>("VFX/Textures/u_bt_1");
            uvEffect.SetConfig(m_atlas, 4, 4, new Vector3(2, 2, 2), 16, 15, true, false);
            uvEffect.Show();
        }

        private void showIconBtnIcon()
        {
            if (isShow)
            {
                return;
            }
            isShow = true;
            UIUVEffectItem uvEffect = gameObject.GetComponent<UIUVEffectItem>();
            // Same configuration as the NormalBtn effect; only the texture differs.
            Texture2D m_atlas = Resources.Load<Texture2D>("VFX/Textures/u_bt_4");
            uvEffect.SetConfig(m_atlas, 4, 4, new Vector3(2, 2, 2), 16, 15, true, false);
            uvEffect.Show();
        }

        /// <summary>
        /// 隐藏特效
        /// </summary>
        private void hideIconBtnIcon()
        {
            if (!isShow)
            {
                return;
            }
            isShow = false;
            UIUVEffectItem uvEffect = gameObject.GetComponent<UIUVEffectItem>();
            uvEffect.DestoryEffect();
        }
        /// <summary>
        /// 刷新特效
        /// </summary>
        private void restartIconBtnIcon()
        {
            if (!isShow)
            {
                return;
            }
            UIUVEffectItem uvEffect = gameObject.GetComponent<UIUVEffectItem>();
            uvEffect.DestoryEffect();
            Texture2D m_atlas = Resources.Load<Texture2D>("VFX/Textures/u_bt_4");
            uvEffect.SetConfig(m_atlas, 4, 4, new Vector3(2, 2, 2), 16, 15, true, false);
            uvEffect.Show();
        }

        protected void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means a disabled item receives none
            // of these events; RegisterNotice is paired with UnRegisterNotice in the same way.
            ShowIconTipsController.Instance.CanShowIcon += GetChangeSign;
            ShowIconTipsController.Instance.HasNewIcon += RestartIcon;
            ShowIconTipsController.Instance.CanHideIcon += GetHideSign;
            ShowIconTipsController.Instance.RegisterNotice(this, BtnName);
        }

        protected void OnDisable()
        {
            ShowIconTipsController.Instance.CanShowIcon -= GetChangeSign;
            ShowIconTipsController.Instance.HasNewIcon -= RestartIcon;
            ShowIconTipsController.Instance.CanHideIcon -= GetHideSign;
            ShowIconTipsController.Instance.UnRegisterNotice(this);
        }

        /// <summary>
        /// 这个方法是注册方法，通知这个隐藏START按钮图标
        /// </summary>
        public void Notice(bool show)
        {
            // Unlike the event handlers, this skips the BtnName match and shows or hides directly;
            // ShowTipsIcon still applies its isfirst step.
            if (show)
            {
                ShowTipsIcon();
            }
            else
            {
                HideIcon();
            }
        }
    }
}
