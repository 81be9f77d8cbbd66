/*
 * Shows one floating combat number built from image digits, choosing a digit prefab and a marker
 * child by kind: heal, damage, critical or mana, with a separate dodge marker. Awake sets the Crit
 * and Dodge sprites. A show method then turns on markers and fills the Scale/Num ImgStrView with
 * the absolute value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Combat.Huds
{
	using Galletor.Hunter.Manager;
	using Galletor.Hunter.View.Common;

	public class FloatTextImg : MonoBehaviour
	{
		private GameObject NumPrefab;

		private long value;

		void Awake()
		{

			string s = ResourceManager.GetPath(false, true, "CombatUI/baoji"); ;
			transform.Find("Scale/Crit").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(s);
			s = ResourceManager.GetPath(false, true, "CombatUI/shanbi"); ;
			transform.Find("Scale/Dodge").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(s);
		}
		public void ShowNum(long num, bool isCrit)
		{
			value = System.Math.Abs(num);


			// Non-crit: a positive num uses Num9 and the plus marker, while zero or negative uses
			// Num5 and hurt, so -120 shows 120 with hurt. Crit ignores the sign.
			if (!isCrit)
			{
				if (num > 0)
				{
					NumPrefab = ResourcesUtil.Load("GUI/Common/Num/Num9") as GameObject;
					transform.Find("Scale/Reduce/plus").gameObject.SetActive(true);
				}
				else
				{
					NumPrefab = ResourcesUtil.Load("GUI/Common/Num/Num5") as GameObject;
					transform.Find("Scale/Reduce/hurt").gameObject.SetActive(true);
				}

			}
			else
			{
				NumPrefab = ResourcesUtil.Load("GUI/Common/Num/Num6") as GameObject;
				transform.Find("Scale/Crit").gameObject.SetActive(true);

				transform.Find("Scale/Reduce/crit").gameObject.SetActive(true);

			}
			// unitPrefab is set before SetValue is called on the same ImgStrView.
			transform.Find("Scale/Num").GetComponent<ImgStrView>().unitPrefab = NumPrefab;
			transform.Find("Scale/Num").GetComponent<ImgStrView>().SetValue(value, type: ImgStrView.PivotType.Left);
		}
		/// <summary>
		/// 蓝量飘字
		/// </summary>
		public void ShowMpFloatNum(long num)
		{
			value = System.Math.Abs(num);

			NumPrefab = ResourcesUtil.Load("GUI/Common/Num/Num10") as GameObject;
			transform.Find("Scale/Reduce/mana").gameObject.SetActive(true);
			transform.Find("Scale/Num").GetComponent<ImgStrView>().unitPrefab = NumPrefab;
			transform.Find("Scale/Num").GetComponent<ImgStrView>().SetValue(value, type: ImgStrView.PivotType.Left);
		}

		/// <summary>
		/// 闪避动画
		/// </summary>
		public void ShowDodge()
		{
			transform.Find("Scale/Dodge").gameObject.SetActive(true);
		}
	}
}
