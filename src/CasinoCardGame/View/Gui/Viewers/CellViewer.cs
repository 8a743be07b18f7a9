/*
 * Shows one ICell: its weight in totalWeightText and one CardViewer per card, redrawn whenever the
 * cell's Changed event fires. A click toggles the cell's selection, and the Selected event tints
 * every card view green or white.
 */
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Table;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using System.Collections.Generic;
using System.Linq;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class CellViewer : BaseGuiTargetViewerWithViewers<ICell, CardViewer>
	{
		public CellViewer() {}

		[SerializeField] private Text totalWeightText;

		public override void Show(ICell target)
		{
			if (Target != null)
			{
				Target.Changed -= OnCellChanged;
				Target.Selected -= OnCellSelected;
			}

			base.Show(target);

			if (Target == null)
				return;
			
			Target.Changed += OnCellChanged;
			Target.Selected += OnCellSelected;

			DisplayTarget();
		}

		public override void Hide()
		{
			foreach (CardViewer viewer in viewers)
				viewer.Hide();

			if (Target != null)
			{
				Target.Changed -= OnCellChanged;
				Target.Selected -= OnCellSelected;
			}
			
			base.Hide();
		}

		private void DisplayTarget()
		{
			if (Target == null)
				return;

			// A multiple build gets an asterisk, so weight 9 shows as "9*" and otherwise as "9".
			GUIHelper.SetText(totalWeightText, Target.MultipleBuild ? string.Format("{0}*", Target.Weight) : string.Format("{0}", Target.Weight));

			foreach (CardViewer viewer in viewers)
				viewer.Hide();

			CreateViewers(Target.Cards.Count() - viewers.Count);

			for (int i = 0; i < viewers.Count; ++i)
			{
				CardViewer viewer = viewers.ElementAtOrDefault(i);
				ICard card = Target.Cards.ElementAtOrDefault(i);

				if (viewer == null || card == null)
					continue;

				viewer.Show(card);
			}

			// Hiding the card views reset them to white, so the current selection colour is
			// applied again after the redraw.
			OnCellSelected(Target.IsSelected);
		}

		public void OnClicked()
		{
			if (Target == null)
				return;

			// This toggles rather than sets, so a second click on a selected cell deselects it.
			Target.Select(!Target.IsSelected);
		}

		private void OnCellChanged(IEnumerable<ICard> cards)
		{
			DisplayTarget();
		}

		private void OnCellSelected(bool selection)
		{
			foreach (CardViewer viewer in viewers)
				viewer.ChangeColor(selection);
		}
	}
}
