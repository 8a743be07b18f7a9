/*
 * Fills one column of the round-over window. The player's name is appended to the text
 * TextController gives the name label, then one score goes to each label in scoreTexts. The data
 * object fixes the order of the seven scores, so each label must sit at the matching position.
 */
using CasinoCardGame.Data;
using CasinoCardGame.Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class RoundOverWindowColumnViewer : BaseTargetViewer<RoundOverWindowColumnViewer.RoundOverWindowColumnViewerData>
	{
		[SerializeField] private Text playerNameText;
		[SerializeField] private List<Text> scoreTexts = new List<Text>();

		public RoundOverWindowColumnViewer() {}

		public override void Show(RoundOverWindowColumnViewerData target)
		{
			base.Show(target);

			if (Target == null)
				return;

			var tc = FindObjectOfType<TextController>();

			if(tc != null && playerNameText != null)
			{
				tc.SetText(playerNameText);
				playerNameText.text += Target.playerName;
			}

			// Indexes follow scoresSequence: score 0 (cards) goes to scoreTexts[0], and the total
			// at index 6 goes to scoreTexts[6]. If the list holds fewer labels, ElementAtOrDefault
			// returns null for the missing ones.
			for (int i = 0; i < Target.scoresSequence.Count(); ++i)
			{
				int score = Target.scoresSequence.ElementAtOrDefault(i);
				Text scoreText = scoreTexts.ElementAtOrDefault(i);

				GUIHelper.SetText(scoreText, score);
			}
		}

		public sealed class RoundOverWindowColumnViewerData
		{
			public readonly string playerName = string.Empty;
			public readonly IEnumerable<int> scoresSequence = new List<int>();

			public RoundOverWindowColumnViewerData(string playerName, int scoreForCards, int scoreForSpades, int scoreForTen, int scoreForTwo, int scoreForAces, int scoreForChecks, int totalScore)
			{
				this.playerName = playerName;
				this.scoresSequence = new List<int>()
				{
					scoreForCards,
					scoreForSpades,
					scoreForTen,
					scoreForTwo,
					scoreForAces,
					scoreForChecks,
					totalScore
				};
			}
		}
	}
}
