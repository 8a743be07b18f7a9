/*
 * Shows a player's step timer as a countdown text, a slider and a fill colour, and shows or hides
 * objectToHide around each turn. Elapsed ticks show the object and update the display, and
 * TimeOver hides it. Show moves both subscriptions to the new timer and starts with the object
 * hidden.
 */
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic.Profiles;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class StepTimerViewer : BaseTargetViewer<IStepTimer>
	{
		public StepTimerViewer() {}

		[SerializeField] private Text timeText;
		[SerializeField] private Slider timeSlider;
		[SerializeField] private Image fillArea;

		private float red = 0f;
		private float blue = 0f;
		private float green = 1f;

		protected override void Awake()
		{
			base.Awake();

			this.Check("timeText", timeText != null, LogType.Error);
			this.Check("timeSlider", timeSlider != null, LogType.Error);
		}

		public override void Show(IStepTimer target)
		{
			if (Target != null)
			{
				Target.Elapsed -= OnTimerElapsed;
				Target.TimeOver -= OnTimerOver;
			}

			Target = target;

			if (Target == null)
				return;
			
			OnTimerOver();
			green = 1f;
			red = 0f;

			Target.Elapsed += OnTimerElapsed;
			Target.TimeOver += OnTimerOver;
		}

		public override void Hide()
		{
			if (Target != null)
			{
				Target.Elapsed -= OnTimerElapsed;
				Target.TimeOver -= OnTimerOver;
			}

			base.Hide();
		}

		private void OnTimerElapsed(float timeLeft)
		{
			CheckObjectToHide();

			if (objectToHide != null && !objectToHide.activeInHierarchy)
				objectToHide.SetActive(true);
			
			// The "00" format rounds the seconds to two digits, so 7.6 seconds left shows as
			// "0:08".
			GUIHelper.SetText(timeText, string.Format("0:{0:00}", timeLeft));
			GUIHelper.SetSlider(timeSlider, timeLeft / GameSettingsTable.STEP_TIME);

			// The fill moves from green to red as time runs out. With a quarter of STEP_TIME left,
			// green is 0.25 and red is 0.75, while blue stays 0.
			green = timeLeft / GameSettingsTable.STEP_TIME;
			red = 1 - timeLeft / GameSettingsTable.STEP_TIME;
			fillArea.color = new Color(red, green, blue);
		}

		private void OnTimerOver()
		{
			CheckObjectToHide();
			
			GameObjectHelper.SetActive(objectToHide, false);
		}
	}
}
