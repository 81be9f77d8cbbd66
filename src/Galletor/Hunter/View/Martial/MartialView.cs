/*
 * This is the martial screen scene, loaded from the prefab path given in its attribute. While
 * shown, it listens for changes to the user's data and asks MartialController to refresh. When
 * hidden, it stops listening and has the controller destroy its effect. Each frame it passes the
 * current time to the controller's timer, if one exists. On Awake it writes localized captions
 * onto the top tab buttons and onto the buttons inside the martial, regulating and totem detail
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Bazaar;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Martial
{
    [RequirePrefab("GUI/Martial/MartialView")]
    public class MartialView : SceneBase
    {
        public Button martialBtn;       // 武学按钮
        public Button RegulatingBtn;    // 调息按钮
        public Button UnderstandBtn;    // 感悟按钮
        public Button TotemBtn;    // 图腾按钮
        float t = 0;

        //委托：暂时没用到
        System.Action DelayCall;

        protected override void OnShow()
        {
            // The base class runs first so its own show handling happens before this view
            // subscribes.
            base.OnShow();

            // This subscription is paired with the removal in OnHide. If OnShow ran twice without
            // an OnHide in between, the handler would be added twice and each user change would
            // refresh twice.
            UserModel.Instance.userVOChanged += updateUserInfo;

        }

        protected override void OnHide()
        {
            base.OnHide();
            // After removal, a hidden view no longer triggers controller refreshes when the user
            // data changes.
            UserModel.Instance.userVOChanged -= updateUserInfo;
            MartialController.Instance.DestoryEffect();
        }

        public void updateUserInfo()
        {
            // Each userVOChanged event leads straight to this controller refresh, with no
            // filtering in the view.
            MartialController.Instance.UserVoRefresh();
        }

        void Update()
        {
            // The timer is optional, so frames do nothing until the controller has created one.
            if (MartialController.Instance._Timer == null)
                return;

            float currTime = Time.time;
            // Time.time is the scaled time in seconds since startup. The timer receives an
            // absolute time, not the frame delta.
            MartialController.Instance._Timer.exec(currTime);
        }


        protected override void Awake()
        {
            // base.Awake runs before the lookups below, which all go through the inherited
            // CachedTransform.
            base.Awake();

            // Unlike the other captions, this one uses the "martial" section and a plain Text
            // component rather than MyText.
            CachedTransform.Find("bottom/MartialDetail/martialState/MidInfo/LastPointText/LastPointCH").GetComponent<Text>().text =
                LanguageSystem.Instance.getText("martial", "lastPoint");


            string path;
            path = ResourceManager.GetPath(false, true, "Martial/zi-xianji-2");
            CachedTransform.Find("TopBtns/GodBodyBtn/name").GetComponent<MyText>().text =
            LanguageSystem.Instance.getText("button", "zi-xianji-2");
            path = ResourceManager.GetPath(false, true, "Martial/zi-shengjijineng");
            CachedTransform.Find("bottom/MartialDetail/martialState/martialUpBtn/name").GetComponent<MyText>().text
                    = LanguageSystem.Instance.getText("button", "zi-shengjijineng");
            path = ResourceManager.GetPath(false, true, "Martial/zi-chongmai");
            CachedTransform.Find("bottom/RegulatingDetail/BottomInfo/martialUpBtn/name").GetComponent<MyText>().text
                    = LanguageSystem.Instance.getText("button", "zi-chongmai");
            path = ResourceManager.GetPath(false, true, "Martial/zi-wuxue");
            CachedTransform.Find("TopBtns/martialBtn/name").GetComponent<MyText>().text =
                    LanguageSystem.Instance.getText("button", "zi-wuxue");
            path = ResourceManager.GetPath(false, true, "Martial/zi-shenmai");
            CachedTransform.Find("TopBtns/RegulatingBtn/name").GetComponent<MyText>().text =
                    LanguageSystem.Instance.getText("button", "zi-shenmai");
            path = ResourceManager.GetPath(false, true, "Martial/zi-tuteng2");
            CachedTransform.Find("TopBtns/TotemBtn/name").GetComponent<MyText>().text =
                    LanguageSystem.Instance.getText("button", "zi-tuteng2");
            // This uses the key zi-qiehuan1, which is different from the zi-qiehuan key that
            // MartialDetail1 writes to its ChangeBtn.
            CachedTransform.Find("bottom/MartialDetail/martialState/Btn_change/Image").GetComponent<MyText>().text
                    = LanguageSystem.Instance.getText("button", "zi-qiehuan1");
            // 屏幕左边切换武学
            CachedTransform.Find("bottom/MartialDetail/ChooseMartial/martialUnloadBtn/name").GetComponent<MyText>().text
                    = LanguageSystem.Instance.getText("button", "zi_xiexia");
            // 图腾
            CachedTransform.Find("bottom/TotemDetail/TotemsState/martialUpBtn/name").GetComponent<MyText>().text
                    = LanguageSystem.Instance.getText("button", "zi-chongmai");
        }
    }
}
