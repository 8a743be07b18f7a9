namespace CasinoCardGame.Logic.Decks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using CasinoCardGame.Logic.Cards;
    using CasinoCardGame.Data.Tables;
    using ValviLix.UnityDatabase;
    using CasinoCardGame.Data;
    using UnityLibrary.Extensions;

    using UnityLibrary.Additions;
    using CasinoCardGame.Logic.Pile;

    /// <summary>
    /// Implements logic for the user's pile with cards.
    /// </summary>
    public sealed class Pile : IPile
    {
        /// <summary>
        /// Score change event.
        /// </summary>
        public event Action<int> ScoreChanged = b => { };

        /// <summary>
        /// Collection with cards in the pile.
        /// </summary>
        private readonly List<ICard> cards = new List<ICard>();

        /// <summary>
        /// Gets cards collection.
        /// </summary>
        public IEnumerable<ICard> Cards
        {
            get 
            { 
                return cards; 
            }
        }

        /// <summary>
        /// Game score.
        /// </summary>
        private int score;

        /// <summary>
        /// Gets game score.
        /// </summary>
        public int Score
        {
            get 
            { 
                return score; 
            }

            private set
            {
                // ScoreChanged fires only when the value really changes; adding zero raises
                // nothing.
                if (Math.Abs(score - value) > 0)
                {
                    score = value;
                    EventSender.SendEvent(ScoreChanged, score);
                }
            }
        }

        /// <summary>
        /// Adds card to the pile.
        /// </summary>
        /// 
        /// <param name="card"> Card, which will be added to the pile. </param>
        public void Add(ICard card)
        {
            // A card already in the pile is rejected, so its points are never counted twice.
            if (cards.Contains(card))
            {
                Debug.LogWarning(string.Format("Pile: failed add card {0} to the pile due to it already exist there.", card));
            }
            else
            {
                Debug.Log(string.Format("Pile: card added {0} to the pile.", card));
                cards.Add(card);

                // The two of spades is tested before the ace branch; the ten of diamonds scores 2,
                // any ace scores 1.
                if (card.Rank == CardRank.Two && card.Suit == CardSuit.Spades)
                {
                    Score += GameSettingsTable.SCORE_FOR_TWO_OF_SPADES;
                }
                else if (card.Rank == CardRank.Ten && card.Suit == CardSuit.Diamonds)
                {
                    Score += GameSettingsTable.SCORE_FOR_TEN_OF_DIAMONDS;
                }
                else if (card.Rank == CardRank.Ace)
                {
                    Score += GameSettingsTable.SCORE_FOR_ACE;
                }

                EventSender.SendEvent(CardsChanged);
            }
        }

        /// <summary>
        /// Cards change event.
        /// </summary>
        public event Action CardsChanged = () => { };

        /// <summary>
        /// Cards with which the table was cleaned.
        /// </summary>
        private readonly List<ICard> cleanCards = new List<ICard>();

        /// <summary>
        /// Gets cards with which the table was cleaned.
        /// </summary>
        public IEnumerable<ICard> CleanCards
        {
            get
            {
                return cleanCards;
            }
        }

        /// <summary>
        /// Clears the cards for a new round; the score is kept. A clear is not a change that earns
        /// a bonus, so CardsChanged is not raised.
        /// </summary>
        public void ClearCards()
        {
            cards.Clear();
            cleanCards.Clear();
        }

        /// <summary>
        /// Records a cleaning of the table with the card.
        /// </summary>
        /// 
        /// <param name="card"> Card, which cleaned the table. </param>
        public void TableCleaning(ICard card)
        {
            AddCleanCard(card);
        }

        /// <summary>
        /// Adds one point for each cleaning of the table at round end.
        /// </summary>
        public void RoundOver()
        {
            Score += cleanCards.Count;
        }

        /// <summary>
        /// Adds the card to the clean cards, once.
        /// </summary>
        /// 
        /// <param name="card"> Card, which cleaned the table. </param>
        public void AddCleanCard(ICard card)
        {
            if (!cleanCards.Contains(card))
            {
                cleanCards.Add(card);
                EventSender.SendEvent(CardsChanged);
            }
        }

        /// <summary>
        /// Calculates score for the pile.
        /// </summary>
        /// 
        /// <param name="opponentsPiles"> Piles of opponents. </param>
        public void CalculateScore(IEnumerable<Pile> opponentsPiles)
        {
            var selfCount = cards.Count;
            var selfCountSpade = cards.Count(c => c.Suit == CardSuit.Spades);
            var scoreForCards = GameSettingsTable.SCORE_FOR_CARDS;
            var scoreForSpades = GameSettingsTable.SCORE_FOR_SPADE;

            // The bonuses need a strict majority: a tie with any opponent cancels them. With 26
            // cards against 26, neither pile gets the 2 card points.
            foreach (var pile in opponentsPiles)
            {
                // Passing this pile in the list is logged and that entry is skipped.
                if (pile == this)
                {
                    Debug.LogError("Pile: can't calculate score in the my pile!");
                }
                else
                {
                    if (pile.Cards.Count() >= selfCount)
                    {
                        scoreForCards = 0;
                    }

                    if (pile.Cards.Count(c => c.Suit == CardSuit.Spades) >= selfCountSpade)
                    {
                        scoreForSpades = 0;
                    }
                }
            }

            // Call this only once per round; a second call adds the bonuses again.
            Score += scoreForCards;
            Score += scoreForSpades;
        }
    }
}
