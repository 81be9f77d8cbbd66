/*
 * Plays an opening text: the localized words are typed out linearly over 16 seconds, then after a
 * 3 second delay faded to transparent over 1 second. When the fade completes, the callback runs
 * and the dialog closes. Both tweens are built paused in Awake, and the first one starts in
 * OnShow.
 */
using System;using UnityEngine;using UnityEngine.UI;using Galletor.Hunter.Framework.Dialog;using DG.Tweening;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework; using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.View.Dialog {
	[RequirePrefab("GUI/Dialog/OpeningDialog")]
	public class OpeningDialog: DialogBase {
		public Text Text_Words;private string Words=string.Empty;private Tween tw1;private Tween tw2;
		private	Action _callback;
		public void Init(Action callback) {
			_callback=callback; }
		protected override void Awake() {
			base.Awake();
			Words = Singleton<LanguageSystem>.Instance.getText("OpeningDialog", "g1");
			Color c=Text_Words.color;
			c.a=0;tw2 =Text_Words.DOColor(c, 1).SetAutoKill(true).SetDelay(3).OnComplete(()=>{if (_callback!=null) _callback();this.close();}).Pause(); 
			tw1 =Text_Words.DOText(Words, 16).SetAutoKill(true).SetEase(Ease.Linear).OnComplete(()=>{tw2.Play();}).Pause();
		}
		protected override void OnShow() {
			base.OnShow();
			tw1.Play();
		}
		protected override void ShowEffect() {
			hasShowComplete=true;
			base.transform.localScale = Vector3.one;
		}
		/// <summary>
		/// A click skips ahead: during the fade it finishes the fade, which closes the dialog;
		/// during typing it finishes the text, which starts the fade.
		/// </summary>
		private void Update() {
			if(Input.GetButtonUp("Fire1")){
				if(tw2.IsPlaying()) {
					tw2.Complete();
				}else if(tw1.IsPlaying()) {
					tw1.Complete();
				}
			}
		}
		
		protected override void OnDispose() {
			_callback=null;
			base.OnDispose();
		}
	}
}
