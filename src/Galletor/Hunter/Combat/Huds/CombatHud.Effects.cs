using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Combat.Entities;

	public partial class CombatHud
	{
		#region Fields

		private const float FloatTime = 0.8f;
		private const float FloatDistance = 60f;

		private TaskLogPanel mTaskLog;

		#endregion

		#region Members

		/// <summary>
		/// 血量飘字: a negative num is damage, a positive one healing.
		/// </summary>
		public void ShowFloatText(Entity entity, long num, bool isCrit)
		{
			var img = CreateFloatTextImg();
			img.GetComponent<FloatTextImg>().ShowNum(num, isCrit);
			floatUp(img.transform, entity);
		}

		public void ShowFloatMp(Entity entity, long num)
		{
			var img = CreateFloatTextImg();
			img.GetComponent<FloatTextImg>().ShowMpFloatNum(num);
			floatUp(img.transform, entity);
		}

		public void ShowFloatDodge(Entity entity)
		{
			var img = CreateFloatTextImg();
			img.GetComponent<FloatTextImg>().ShowDodge();
			floatUp(img.transform, entity);
		}

		/// <summary>
		/// Plain text over a unit, such as the name of the skill it casts.
		/// </summary>
		public void ShowFloatText(Entity entity, string content)
		{
			var text = createFloatText();
			text.text = content;
			floatUp(text.transform, entity);
		}

		/// <summary>
		/// Dips the screen to black and back over duration seconds, half each way.
		/// </summary>
		public void PlayFadeAnim(float duration)
		{
			StartCoroutine(fadeOutIn(duration / 2));
		}

		/// <summary>
		/// Counts a killed unit for the quest in the task log, unless the boss bar hides the log.
		/// </summary>
		public void RefreshTask(string pid)
		{
			if (mNotShowTaskLog) return;

			if (mTaskLog == null)
				mTaskLog = mTransform.Find("TaskLogPanel").GetComponent<TaskLogPanel>();

			mTaskLog.RefreshTask(pid);
		}

		#endregion

		#region Private

		private IEnumerator fadeOutIn(float halfTime)
		{
			yield return FadeToBlack(halfTime);
			yield return FadeToBright(halfTime);
		}

		/// <summary>
		/// Starts at the unit's head and rises for FloatTime, then goes.
		/// </summary>
		private void floatUp(Transform floatTf, Entity entity)
		{
			var pos = getScreenPosition(entity);
			floatTf.localPosition = new Vector3(pos.x, pos.y);
			floatTf.DOLocalMove(floatTf.localPosition + FloatDistance * Vector3.up, FloatTime).OnComplete(() =>
			{
				if (floatTf != null)
					Destroy(floatTf.gameObject);
			});
		}

		/// <summary>
		/// Shows the seconds left on the dead panel and steps on every 0.9 s until zero, when the
		/// panel goes.
		/// </summary>
		private void setDeadTimeNum()
		{
			if (currentSecond <= 0)
			{
				mdeadInfoPanel.SetActive(false);
				return;
			}

			mdeadInfoPanel.transform.Find("Text").GetComponent<Text>().text = currentSecond.ToString();
			countDownDeadTime();
		}

		#endregion
	}
}
