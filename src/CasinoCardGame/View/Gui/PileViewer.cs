/*
 * Keeps a set of CardViewer children in step with an IPile. Show and Hide move the CardsChanged
 * subscription to the current pile, and each change rebuilds the card views. Cards matched by Id
 * in CleanCards show their face and cannot be clicked. Every other card shows the shirt.
 */
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Pile;
using CasinoCardGame.View.Gui.Viewers;
using System.Linq;

namespace CasinoCardGame.View.Gui
{
	public class PileViewer : BaseGuiTargetViewerWithViewers<IPile, CardViewer>
	{
		public override void Show(IPile target)
		{
			// The handler comes off the old pile before base.Show replaces Target, so a pile that
			// is no longer shown stops driving this view.
			if (Target != null)
				Target.CardsChanged -= OnCardsChanged;

			base.Show(target);

			if (Target != null)
				Target.CardsChanged += OnCardsChanged;
		}

		public override void Hide()
		{
			if (Target != null)
				Target.CardsChanged -= OnCardsChanged;

			base.Hide();
		}

		private void OnCardsChanged()
		{
			foreach (CardViewer viewer in viewers)
				viewer.Hide();

			if (Target == null)
				return;
			
			CreateViewers(Target.Cards.Count() - viewers.Count);
			
			for (int i = 0; i < viewers.Count; ++i)
			{
				CardViewer viewer = viewers.ElementAtOrDefault(i);
				ICard card = Target.Cards.ElementAtOrDefault(i);

				if (viewer == null || card == null)
					continue;
				
				viewer.Show(card);

				viewer.transform.localScale = this.transform.localScale;

				if (Target.CleanCards.Any(c => c.Id == card.Id))
				{
					viewer.ShowShirt(false);
					// ShowShirt(false) enables the selection button, so this line has to follow it
					// to leave the clean card unclickable.
					viewer.GetComponentInChildren<UnityEngine.UI.Button>().interactable = false;
				}
				else
				{
					viewer.ShowShirt(true);
				}

			}
		}
	}
}
