/*
 * Dialog that shows one image per earned title id and closes itself after 3.0 through
 * M6Main.DelayExecute. Meanwhile a chain of TimeManager alarms counts the on-screen number down
 * from 3.
 */
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Attribute;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.View.Attribute
{
	[RequirePrefab("GUI/Attribute/GetTitleDialog")]
	public class GetTitleDialog : DialogBase
	{
		public GameObject TitleNameGrid;
		public Text CountDownText;
		Alarm _alarm;
		int countdownTime;


		public void Init(int[] titleId)
		{
			// Each id is looked up in StaticHttpData, and its title name picks the sprite under
			// icon/. An empty array adds no images.
			foreach (int id in titleId) {
				var titleInfo = Singleton<StaticHttpData>.Instance.getTitleById(id);
				var titleImg = new GameObject().AddComponent<Image>();
				titleImg.sprite = ResourcesUtil.LoadSprite("icon/"+titleInfo.title);
				DisplayUtils.SetParentTo(titleImg.transform, TitleNameGrid.transform);
			}

			countdownTime = 3;
			M6Main.Instance.DelayExecute(3.0f, close);

			RegisterAlarm();
		}

		void RegisterAlarm()
		{
			if (_alarm != null) {
				TimeManager.Instance.UnRegisterAlarm(_alarm);
			}

			// Each alarm decrements the count and re-registers, so the text shows 3, 2, 1 and the
			// chain stops when the count reaches 0.
			if (countdownTime < 1) {
				return;
			}

			CountDownText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("common","jump countdown",countdownTime);
			// The alarm time is NowServer plus one, multiplied by 1000.
			_alarm = new Alarm((TimeManager.NowServer + 1) * 1000, delegate() {
				countdownTime --;
				RegisterAlarm();
			});

			TimeManager.Instance.RegisterAlarm(_alarm);
		}

		protected override void Awake()
		{
			base.Awake();
			transform.Find("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute","getTitle");
		}



	}
}
