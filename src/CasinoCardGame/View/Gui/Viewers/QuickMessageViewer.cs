/*
 * Shows a short message that hides itself after showTime seconds, three by default.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;
using UnityLibrary.View;
using CasinoCardGame.Logic;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class QuickMessageViewer : BaseTargetViewer<QuickMessageViewer.QuickMessageViewerData>
	{
		[SerializeField] private Text messageText;
		[SerializeField] private float showTime = 3f;

		protected override void Awake()
		{
			base.Awake();

			this.Check("messageText", messageText != null, LogType.Error);
		}

		public override void Show(QuickMessageViewerData target)
		{
			// A new message drops the pending hide of the one before.
			StopAllCoroutines();
			base.Show(target);

			if (Target == null)
				return;
			
			var tc = FindObjectOfType<TextController>();
			if (tc != null)
			{
				tc.SetText(messageText);
				// The message is placed in front of the text that TextController left in the
				// label.
				messageText.text = Target.message + messageText.text;
			}
			
			// The hide is scheduled even when no TextController is found, so the viewer still
			// closes after showTime.
			this.DelayedCall(showTime, Hide);
		}

		public sealed class QuickMessageViewerData
		{
			public readonly string message = string.Empty;

			public QuickMessageViewerData(string message)
			{
				this.message = message;
			}
		}
	}
}
