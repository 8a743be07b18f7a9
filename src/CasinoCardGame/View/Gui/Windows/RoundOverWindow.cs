/*
 * Fills an end-of-round summary window. Show receives the teams and a new-round callback, passes
 * each assigned label to the scene's TextController, then gives each team's column a score
 * breakdown read from that team's pile. Columns are matched to teams by index. Clicking the
 * new-round button fires the stored callback and hides the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Team;
using CasinoCardGame.View.Gui.Viewers;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class RoundOverWindow : BaseTargetViewer<RoundOverWindow.RoundOverWindowData>
    {
        [SerializeField]
        private Text roundOverText;

        [SerializeField]
        private Text typeText;

        [SerializeField]
        private Text checksText;

        [SerializeField]
        private Text totalText;

        [SerializeField]
        private Text newRoundButtonText;

        [SerializeField]
        private List<RoundOverWindowColumnViewer> columns = new List<RoundOverWindowColumnViewer>();

        public override void Show(RoundOverWindowData target)
        {
            base.Show(target);
            // These guards run after base.Show, so they test whatever target the base stored.
            if (Target == null)
            {
                return;
            }

            // With more teams than columns the method returns before any column is filled. Past
            // this check, ElementAtOrDefault(i) in the loop always finds a column.
            if (Target.teams.Count() > columns.Count)
            {
                Debug.LogError("RoundOverWindow: players more than colums!");
                return;
            }

            // FindObjectOfType yields null when no TextController is in the scene, and the labels
            // then keep their current text. Unity's implicit bool check also skips any Text field
            // left unassigned.
            var textController = FindObjectOfType<TextController>();
            if (textController)
            {
                if (roundOverText)
                {
                    textController.SetText(roundOverText);
                }

                if (typeText)
                {
                    textController.SetText(typeText);
                }

                if (checksText)
                {
                    textController.SetText(checksText);
                }

                if (totalText)
                {
                    textController.SetText(totalText);
                }

                if (newRoundButtonText)
                {
                    textController.SetText(newRoundButtonText);
                }
            }

            for (var i = 0; i < Target.teams.Count(); ++i)
            {
                var columnViewer = columns.ElementAtOrDefault(i);

                // Each part is read from the pile on its own. For example, a pile with fewer than
                // MIN_CARDS_COUNT cards gets 0 here, and a pile holding three aces gets
                // scoreForAces = 3 * SCORE_FOR_ACE.
                var scoreForCards = Target.teams[i].Pile.Cards.Count() >= GameSettingsTable.MIN_CARDS_COUNT ? GameSettingsTable.SCORE_FOR_CARDS : 0;
                var scoreForSpades = Target.teams[i].Pile.Cards.Count(card => card.Suit == CardSuit.Spades) >= GameSettingsTable.MIN_SPADES_COUNT ? GameSettingsTable.SCORE_FOR_SPADE : 0;
                var scoreForTen = Target.teams[i].Pile.Cards.Any(c => c.Rank == CardRank.Ten && c.Suit == CardSuit.Diamonds) ? GameSettingsTable.SCORE_FOR_TEN_OF_DIAMONDS : 0;
                var scoreForTwo = Target.teams[i].Pile.Cards.Any(c => c.Rank == CardRank.Two && c.Suit == CardSuit.Spades) ? GameSettingsTable.SCORE_FOR_TWO_OF_SPADES : 0;
                var scoreForAces = GameSettingsTable.SCORE_FOR_ACE * Target.teams[i].Pile.Cards.Count(c => c.Rank == CardRank.Ace);
                var checks = Target.teams[i].Pile.CleanCards.Count();
                // The total shown is Pile.Score as the pile reports it; it is not computed by
                // adding the parts above.
                var score = Target.teams[i].Pile.Score;

                columnViewer.Show(new RoundOverWindowColumnViewer.RoundOverWindowColumnViewerData(Target.teams[i].Name, scoreForCards, scoreForSpades, scoreForTen, scoreForTwo, scoreForAces, checks, score));
            }
        }

        public void OnNewRoundButtonClicked()
        {
            if (Target != null)
            {
                Target.onNewRound.SendEvent();
            }

            // Hide runs even when there is no target, so the button always closes the window.
            Hide();
        }

        public sealed class RoundOverWindowData
        {
            public readonly List<ITeam> teams = new List<ITeam>();

            public readonly Action onNewRound = () => { };

            public RoundOverWindowData(IEnumerable<ITeam> teams, Action onNewRound)
            {
                // ToList copies the sequence, so later changes to the caller's collection do not
                // change the rows shown.
                this.teams = teams.ToList();
                this.onNewRound = onNewRound;
            }
        }
    }
}
