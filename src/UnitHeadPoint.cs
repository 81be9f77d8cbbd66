using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnitHeadPoint : MonoBehaviour
{

    public void destoryUnit()
    {
        Destroy(gameObject);
    }

	public Text mSkillText;

	/// <summary>
	/// Plays a 0.7 s rise and fade, then puts back the saved position, scale and colour.
	/// </summary>
	public void ShowSkillText(string text) {
		mSkillText.gameObject.SetActive (true);
		mSkillText.text = text;

		var v2 = mSkillText.rectTransform.anchoredPosition;
		var v3 = mSkillText.transform.localScale;

		mSkillText.transform.DOScale (1.3f, 0.2f);
		mSkillText.rectTransform.DOAnchorPosY (90.0f, 0.7f);
		var color = mSkillText.color;
		// A second call during the fade saves values that are mid-tween and puts those back.
		mSkillText.DOColor (new Color (color.r, color.g, color.b, 0f), 0.5f).SetDelay (0.5f).OnComplete (() => {

			mSkillText.rectTransform.anchoredPosition = v2;
			mSkillText.gameObject.SetActive(false);
			mSkillText.color = color;
			mSkillText.transform.localScale=v3;
		});
	}
}
