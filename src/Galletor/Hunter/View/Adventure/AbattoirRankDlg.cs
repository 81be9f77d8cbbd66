/*
 * Shows the abattoir score ranking dialog. Init fills the caller's own row at once, then requests
 * ranks 1 to 20 from the server. When the reply arrives, SetGrid builds one row per returned entry
 * under Grid. Awake only fills the localized title texts.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model;
using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.View.Adventure
{
	[RequirePrefab("GUI/Adventure/Abattoir/AbattoirRankDlg")]
	public class AbattoirRankDlg : DialogBase
	{
		public GameObject Grid;

		public AbattoirRankDetail UserRank;

		private AbattoirMemberVO[]  _ranklist;

		public void Init(AbattoirMemberVO Userinfo)
		{
			UserRank.Init(Userinfo, false);
			WWWForm form = new WWWForm();
			form.AddField("start",1);
			form.AddField("end",20);
			// The rank list exists only inside this callback, so SetGrid runs from here; the
			// user's own row was already drawn before the request was sent.
			HTTP.JsonAct("?act=Abattoir.getRankList",form,(GameResponse ret)=>{
				_ranklist= ret.data["list"].GetType<AbattoirMemberVO[]>();
				SetGrid();
			});
		}

		private void SetGrid()
		{
			// Grid is not cleared first. Each entry of the reply adds one row, initialised with
			// true where Init's own row passes false.
			for (int i=0;i<_ranklist.Length;i++)
			{
				GameObject go = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirRankDetail", Grid.transform);
				AbattoirRankDetail rankDetail = go.GetComponent<AbattoirRankDetail>();
				rankDetail.Init(_ranklist[i],true);
			}
		}

		protected override void Awake()
		{
			transform.Find("Titles").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","abattoirRankTitle");
			transform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Abattoir","RankDlgTitle");

		}
	}
}
