/*
 * Shows one ICard as an image and passes clicks back to it. Show sets the card icon and listens to
 * the card's Selected event, which tints the background green or white. ShowShirt swaps between
 * the face and the shirt image from CardsTable. It enables the selection button only while the
 * face is shown.
 */
using CasinoCardGame.Data;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic.Cards;
using ValviLix.UnityDatabase;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class CardViewer : BaseTargetViewer<ICard>
	{
		public CardViewer() {}

		[SerializeField] private Image backgroundImage;
		[SerializeField] private Button selectionButton;

		protected override void Awake()
		{
			base.Awake();

			this.Check("backgroundImage", backgroundImage != null, LogType.Error);
			this.Check("selectionButton", selectionButton != null, LogType.Error);
		}

		protected override void OnDestroy()
		{
			// Hide runs here so the Selected handler is detached when the object is destroyed.
			Hide();
		}

		public override void Show(ICard target)
		{
			if (Target != null)
				Target.Selected -= OnCardSelected;

			base.Show(target);

			if (Target == null)
				return;

			GUIHelper.SetImageSprite(backgroundImage, Target.Icon);

			Target.Selected += OnCardSelected;
		}

		public override void Hide()
		{
			if (Target != null)
				Target.Selected -= OnCardSelected;

			// Resetting to white keeps a reused viewer from carrying the green tint of an earlier
			// card.
			ChangeColor(false);

			base.Hide();
		}

		public void ChangeColor(bool selected)
		{
			backgroundImage.color = selected ? Color.green : Color.white;
		}

		private void OnCardSelected(ICard card, bool selected)
		{
			// Selected passes the card it concerns, so events for any other card are ignored.
			if (Target != card)
				return;
			ChangeColor(selected);
		}

		public void ShowShirt(bool show)
		{
			GUIHelper.SetButtonInteractable(selectionButton, !show);

			if (show)
			{
				CardsTable cardsTable = UDB.RuntimeInstance.GetTableDirectly<CardsTable>();

				if (cardsTable != null) 
					GUIHelper.SetImageSprite(backgroundImage, cardsTable.ShirtImage);
			}
			else
			{
				GUIHelper.SetImageSprite(backgroundImage, null);

				if (Target != null)
					GUIHelper.SetImageSprite(backgroundImage, Target.Icon);
			}
		}

		public void OnClicked()
		{
			if (Target == null)
				return;
			
			Target.Select(true);
		}
	}
}
