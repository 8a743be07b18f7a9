/*
 * Shows an ITable as one CellViewer per cell and rebuilds all of them whenever a cell is created
 * or removed.
 */
using CasinoCardGame.Logic.Table;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class TableViewer : BaseGuiTargetViewerWithViewers<ITable, CellViewer>
	{
		public TableViewer() {}

		public override void Show(ITable target)
		{
			if (Target != null)
			{
				Target.CellCreated -= OnCellCreated;
				Target.CellRemoved -= OnCellsRemoved;
			}

			base.Show(target);

			if (Target == null)
				return;
			
			Target.CellCreated += OnCellCreated;
			Target.CellRemoved += OnCellsRemoved;
			
			UpdateViewer();
		}

		public override void Hide()
		{
			if (Target != null)
			{
				Target.CellCreated -= OnCellCreated;
				Target.CellRemoved -= OnCellsRemoved;
			}
			
			base.Hide();
		}

		private void UpdateViewer()
		{
			foreach (CellViewer viewer in viewers)
				viewer.Hide();

			if (Target == null)
				return;

			// Viewers are requested for the shortfall, so 5 cells and 3 viewers ask for 2 more.
			CreateViewers(Target.Cells.Count() - viewers.Count);

			for (int i = 0; i < viewers.Count; ++i)
			{
				CellViewer viewer = viewers.ElementAtOrDefault(i);
				ICell cell = Target.Cells.ElementAtOrDefault(i);

				if (viewer == null || cell == null)
					continue;

				viewer.Show(cell);
			}

			// Surplus viewers are destroyed from the end, so 4 viewers and 2 cells keep the first
			// two. Destroy takes effect at the end of the frame, so LastOrDefault still returns
			// the same viewer for Remove.
			while (viewers.Count > Target.Cells.Count()) 
			{
				GameObject.Destroy(viewers.LastOrDefault().gameObject);
				viewers.Remove (viewers.LastOrDefault ());
			}
		}

		private void OnCellsRemoved(ICell cell)
		{
			UpdateViewer();
		}

		private void OnCellCreated(ICell cell)
		{
			UpdateViewer();
		}
	}
}
