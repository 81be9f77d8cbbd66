/*
 * Lets a unit's head marker destroy its object and play a skill-name popup that grows, rises and
 * fades.
 */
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

	private bool mSkillTextSaved;
	private Vector2 mSkillTextPos;
	private Vector3 mSkillTextScale;
	private Color mSkillTextColor;

	public void ShowSkillText(string text) {
		mSkillText.gameObject.SetActive (true);
		mSkillText.text = text;

		// Stops running tweens on both the rect and the Text, so a repeat call restarts from the
		// resting values.
		mSkillText.rectTransform.DOKill ();
		mSkillText.DOKill ();
		if (!mSkillTextSaved) {
			mSkillTextPos = mSkillText.rectTransform.anchoredPosition;
			mSkillTextScale = mSkillText.transform.localScale;
			mSkillTextColor = mSkillText.color;
			mSkillTextSaved = true;
		}
		mSkillText.rectTransform.anchoredPosition = mSkillTextPos;
		mSkillText.transform.localScale = mSkillTextScale;
		mSkillText.color = mSkillTextColor;

		// Scales to 1.3 in 0.2 s and rises to y 90 over 0.7 s. Alpha fades after a 0.5 s delay and
		// finishes at 1.0 s.
		mSkillText.transform.DOScale (1.3f, 0.2f);
		mSkillText.rectTransform.DOAnchorPosY (90.0f, 0.7f);
		var color = mSkillText.color;
		// The resting values are saved once, so a second call during the fade puts those back.
		mSkillText.DOColor (new Color (color.r, color.g, color.b, 0f), 0.5f).SetDelay (0.5f).OnComplete (() => {

			mSkillText.rectTransform.anchoredPosition = mSkillTextPos;
			mSkillText.gameObject.SetActive(false);
			// color was read after the reset, so this restores full resting alpha for the next
			// show.
			mSkillText.color = color;
			mSkillText.transform.localScale=mSkillTextScale;
		});
	}
}
