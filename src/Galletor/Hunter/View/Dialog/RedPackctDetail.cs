/*
 * Shows one red packet row with its sender's name and a grab button. Init reads the name and id
 * from the entry; clicking posts the id to User.robRedBag and shows the diamonds received in a top
 * message.
 */
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
	public class RedPackctDetail : MonoBehaviour
	{
		public Text RedPackctText;
		public Button RobRedPackctButton;

		private int RedPackctID;
		void Awake()
		{
			transform.Find("Button/Image").GetComponent<MyText>().text = LanguageSystem.Instance.getText("button", "qianghongbao");
		}
		public void Init(JsonData info)
		{
			string name = info["name"].GetType<string>();
			RedPackctText.text = string.Format(LanguageSystem.Instance.getText("RedPackctDetail", "fhb"), name);
			RedPackctID = (int)info["id"];
			RobRedPackctButton.onClick.AddListener(RobRedPackct);
		}
		void RobRedPackct()
		{
			WWWForm form = new WWWForm();
			form.AddField("id", RedPackctID);
			HTTP.JsonAct("?act=User.robRedBag", form, delegate(GameResponse ret) {
				// Only the diamond amount from the response is used; the packet list is not
				// refreshed here.
				int diamond = (int)ret.data["diamond"];
				TopMsgController.Instance.showMsg(string.Format(LanguageSystem.Instance.getText("RedPackctDetail", "qd"), diamond));
			});
		}
	}

}
