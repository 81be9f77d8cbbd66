/*
 * Manages the social screen, which shows either a friends panel or a worship panel inside
 * BottomGO. Init shows the view and opens one tab. Each tab method logs an analytics event and
 * moves the "Icon/Choose" highlight from the previously chosen button to its own. It then clears
 * BottomGO and instantiates that tab's prefab. ChooseBtn remembers the highlighted button between
 * calls.
 */
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.View.Social;
using UnityEngine;
using UnityEngine.Events;

namespace Galletor.Hunter.Controller.Social
{
    public class SocialController : BasicSceneController<SocialView>
    {
        /// <summary>
        /// The two tabs Init can open; Friend is the default.
        /// </summary>
        public enum SocialType
        {
            Worship = 0,
            Friend = 1
        }

        private static readonly SocialController mInstance = new SocialController();
        /// <summary>
        /// Tab button whose highlight is on; null until the first tab opens.
        /// </summary>
        private GameObject ChooseBtn;
        private SocialType currentType;

        #region Common

        /// <summary>
        /// 实例
        /// </summary>
        public static SocialController Instance
        {
            get { return mInstance; }
        }

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(SocialType type = SocialType.Friend, WorshipType worshiptype = WorshipType.lv)
        {
            // A type outside the two enum values shows the view but opens no tab, since the switch
            // has no default.
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);

            currentType = type;
            switch (currentType)
            {
                case SocialType.Friend:
                    SetFriendView();
                    break;
                case SocialType.Worship:
                    SetWorshipView(worshiptype);
                    break;
            }
        }

        #region 界面设置

        /// <summary>
        /// 打开好友界面
        /// </summary>
        private void SetFriendView()
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.SocialView, AnalySdkValue.SocialView_FriendShow);

            // Only the previous button's highlight is turned off; reopening the same tab keeps it
            // on, and the null check covers the first call.
            if (ChooseBtn != View.FriendBtn.gameObject && ChooseBtn != null)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
            }
            ChooseBtn = View.FriendBtn.gameObject;
            ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);
            
            // The previous panel is destroyed first, so BottomGO holds only one panel at a time.
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            GameObject reGo = CreateUi("GUI/Social/FriendsView", View.BottomGO);
            reGo.GetComponent<FriendsView>().Init();
        }

        /// <summary>
        /// 打开膜拜列表
        /// </summary>
        /// <param name="type">膜拜类型</param>
        private void SetWorshipView(WorshipType type)
        {
            AnalySDKManager.TrackEvent(AnalySdkKey.SocialView, AnalySdkValue.SocialView_WorshipBtnShow);

            if (ChooseBtn != View.WorshipBtn.gameObject && ChooseBtn != null)
            {
                ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(false);
            }
            ChooseBtn = View.WorshipBtn.gameObject;
            ChooseBtn.transform.Find("Icon/Choose").gameObject.SetActive(true);

            
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            GameObject reGo = CreateUi("GUI/Social/Worship/WorshipView", View.BottomGO);
            // The worship panel opens on its first page for the requested type.
            reGo.GetComponent<WorshipView>().ShowFirstPage(type);
        }

        #endregion

        protected override void OnBind(SocialView view)
        {
            base.OnBind(view);
            
            view.FriendBtn.onClick.AddListener(SetFriendView);
            // The button always opens the lv list, whatever type Init was given.
            view.WorshipBtn.onClick.AddListener(() => SetWorshipView(WorshipType.lv));
        }

        /// <summary>
        /// 创建UI
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            // Same loading and reset as the smelt screen's helper; the prefab needs a
            // RectTransform for the sizeDelta step.
            Object prefab = ResourcesUtil.Load(prefabPath);
            GameObject gObj = Object.Instantiate(prefab) as GameObject;

            if (parent != null)
            {
                gObj.transform.SetParent(parent.transform);
            }
            gObj.transform.localScale = Vector3.one;
            gObj.transform.localPosition = Vector3.zero;
            gObj.transform.localEulerAngles = Vector3.zero;
            gObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return gObj;
        }
    }
}
