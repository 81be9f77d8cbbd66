/*
 * Social scene whose worship and friend buttons get localized names once in Awake. The worship
 * button's visibility follows its activity switch.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Social
{
    [RequirePrefab("GUI/Social/SocialView")]
    public class SocialView : SceneBase
    {
        public Button WorshipBtn;
        public Button FriendBtn;
        public GameObject BottomGO;

        protected override void Awake()
        {
            base.Awake();
            WorshipBtn.transform.Find("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "worship");
            FriendBtn.transform.Find("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("social", "friend");
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Checked on every show, so turning the worship activity on or off takes effect the
            // next time the view opens.
            WorshipBtn.gameObject.SetActive(ActivitySwitch.Instance.GetSwitch(ActivityTypeMenu.Worship));
        }
    }
}
