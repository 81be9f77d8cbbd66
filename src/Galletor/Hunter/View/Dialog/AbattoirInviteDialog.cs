/*
 * Popup shown when another player invites the user into an Abattoir team. Awake localizes the
 * buttons and title. Init shows the invite text. Its OK handler asks AbattoirModel to join the
 * given team and closes, while Cancel only closes.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirInviteDialog")]
    public class AbattoirInviteDialog : DialogBase
    {
        public Text ContentText;
        public Button Btn_OK;
        public Button Btn_Cancel;

        protected override void Awake()
        {
            CachedTransform.Find("btns/cancel_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_canrenjujue");
            CachedTransform.Find("btns/ok_btn/Image").GetComponent<MyText>().text = Singleton<LanguageSystem>.Instance.getText("button", "zi_fengliqianwang");
            CachedTransform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir", "InviteTitle");
        }

        /// <summary>  
        ///  初始化数据  
        /// </summary>  
        public void Init(int teamId, string content)
        {
            ContentText.text = content;
            // AddListener appends rather than replaces, so each Init call adds another handler to
            // both buttons. The team is joined with string.Empty as AddTeam's second argument.
            Btn_OK.onClick.AddListener(() =>
            {
                Singleton<AbattoirModel>.Instance.AddTeam(teamId, string.Empty);
                close();
            });
            Btn_Cancel.onClick.AddListener(close);
        }
    }
}
