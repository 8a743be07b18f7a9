/*
 * Shows a player profile by handing its parts to child viewers: the name goes to nameText, the
 * hand to handViewer and the step timer to stepTimerViewer. Hide hides both child viewers before
 * the base hide.
 */
using CasinoCardGame.Logic.Profiles;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class GamePlayerProfileViewer : BaseTargetViewer<IGamePlayerProfile>
	{
		public GamePlayerProfileViewer() {}

		[SerializeField] private Text nameText;
		[SerializeField] private HandViewer handViewer;
		[SerializeField] private StepTimerViewer stepTimerViewer;
		[SerializeField] private Transform stickerPoint;

		/// <summary>
		/// Returns an empty string, not null, when no profile is shown.
		/// </summary>
		public string ProfileId { get { return Target != null ? Target.Id : string.Empty; } }
		public Transform StickerPoint { get { return stickerPoint; } }

		protected override void Awake()
		{
			base.Awake();

			this.Check("nameText", nameText != null, LogType.Error);
			this.Check("handViewer", handViewer != null, LogType.Error);
		}

		public override void Show(IGamePlayerProfile target)
		{
			base.Show(target);

			if (Target == null)
				return;
			
			string str = Target.Name;
			// Any name containing "simpleguest" is displayed as "Guest".
			if (str.Contains ("simpleguest"))
				str = "Guest";
			GUIHelper.SetText(nameText, str);

			if (handViewer != null)
				handViewer.Show(Target.Hand);

			// Awake does not check stepTimerViewer, so a prefab without one simply skips the
			// timer.
			if (stepTimerViewer != null)
				stepTimerViewer.Show(Target.StepTimer);
		}

		public override void Hide()
		{
			if (handViewer != null)
				handViewer.Hide();

			if (stepTimerViewer != null)
				stepTimerViewer.Hide();
			
			base.Hide();
		}
	}
}
