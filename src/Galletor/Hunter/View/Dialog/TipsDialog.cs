/*
 * Shows a one-line tip whose text box and background are sized from a caller-supplied width, and
 * runs an optional callback when the dialog component is destroyed.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
	[RequirePrefab("GUI/Dialog/TipsDialog")]
	public class TipsDialog : DialogBase
	{
		public  Text TipsText;
		public  Image Background;

		private Action _callback;

		public void Init(string showText, int width, Action callback)
		{
			_callback = callback;
			// With width 200 the text box is 230 by 100 and the background is 250 wide; the text
			// is assigned before its preferredHeight is read, so the background height
			// (preferredHeight + 20) follows the new text.
			TipsText.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 30, 100);
			TipsText.text = showText;
			Background.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 50, TipsText.preferredHeight + 20);
		}

		protected override void OnDestroy()
		{
			// The callback stored by Init runs on destruction, so it fires however the dialog goes
			// away; a null callback is skipped.
			if (_callback != null)
			{
				_callback();
			}
			base.OnDestroy();
		}

		protected override void Awake()
		{
			base.Awake();
			isClickMaskClose = true;
		}

		public override void close()
		{
			Dispose();
		}

		/// <summary>
		/// Creates and shows a new TipsDialog through MonoView, returning the request so the caller
		/// can reach View and call Init.
		/// </summary>
		public CreateViewRequest<TipsDialog> Create()
		{
			var createViewRequest = MonoView.Create<TipsDialog>();
			createViewRequest.View.Show();
			return createViewRequest;
		}
	}
}
