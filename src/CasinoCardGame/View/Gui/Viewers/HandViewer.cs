/*
 * Shows the cards of an IHand as CardViewer children and redraws them whenever the hand's
 * CardRemoved event fires. With showPlayerHand set, the cards show their face. When it is cleared,
 * every card shows the shirt.
 */
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Profiles;
using System.Linq;
using UnityEngine;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class HandViewer : BaseGuiTargetViewerWithViewers<IHand, CardViewer>
	{
		public HandViewer() {}

		/// <summary>
		/// Acts as the inverse of ShowShirt: true shows faces and false shows shirts.
		/// </summary>
		[SerializeField] private bool showPlayerHand = true;

		public override void Show(IHand target)
		{
			if (Target != null)
				Target.CardRemoved -= UpdateCardsViewers;

			base.Show(target);

			if (Target == null)
				return;

			Target.CardRemoved += UpdateCardsViewers;

			UpdateCardsViewers();

			// This pass also reaches viewers that the redraw left hidden.
			foreach (CardViewer viewer in viewers)
				viewer.ShowShirt(!showPlayerHand);
		}

		public override void Hide()
		{
			if (Target != null)
				Target.CardRemoved -= UpdateCardsViewers;
			
			base.Hide();
		}

		private void UpdateCardsViewers()
		{
			foreach (CardViewer viewer in viewers)
				viewer.Hide();

			if (Target != null)
			{
				CreateViewers(Target.Cards.Count() - viewers.Count);

				for (int i = 0; i < viewers.Count; ++i)
				{
					CardViewer viewer = viewers.ElementAtOrDefault(i);
					ICard card = Target.Cards.ElementAtOrDefault(i);

					if (viewer == null || card == null)
						continue;

					viewer.Show(card);
					viewer.ShowShirt(!showPlayerHand);
				}
			}
		}
	}
}
