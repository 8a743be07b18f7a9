/*
 * Shows a points total. The label text is first set through TextController, then the number is
 * appended, so 250 follows whatever text the label then holds. PointsData only carries the integer
 * to show.
 */
using CasinoCardGame.Logic;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class PointsViewer : BaseTargetViewer<PointsViewer.PointsData>
	{
		[SerializeField] private Text pointsText;

		public PointsViewer() {}
			
		public override void Show(PointsData target)
		{
			base.Show(target);

			if (Target == null)
				return;

			var tc = FindObjectOfType<TextController>();

			if (tc != null)
				tc.SetText(pointsText);
			
			pointsText.text += Target.Points.ToString();
		}

		public sealed class PointsData
		{
			public int Points;

			public PointsData(int points)
			{
				Points = points;
			}
		}
	}
}
