/*
 * The mail list dialog. It localizes the top tip and the claim-all button on Awake, and
 * DestroyTarget lets callers remove a given object through this view.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Mail
{
    [RequirePrefab("GUI/Mail/MailView")]
    public class MailView : DialogBase
    {
        /// <summary>
        /// 滑动窗口组合面板
        /// </summary>
        public GameObject GridPanel;

        /// <summary>
        /// 邮箱数量
        /// </summary>
        public Text MailNum;

        /// <summary>
        /// 一键领取按钮
        /// </summary>
        public Button OnGetBtn;

        protected override void Awake()
        {
            base.Awake();
            if (transform != null)
            {
                transform.Find("MainPanel/TopTips/TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Mail", "tips");
                transform.Find("MainPanel/Button/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi-yijianlingqu");
            }
        }

        public void DestroyTarget(GameObject target)
        {
            // Unity's Destroy removes the object at the end of the current frame, not at once.
            Destroy(target);
        }
    }

}
