/*
 * Combines several players' piles into one team pile. Cards and score are summed from the member
 * piles on each read, while the team keeps its own bonus score and list of clean cards. Every
 * change in a member pile rechecks the card-count and spades bonuses and is then forwarded as the
 * team's CardsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic.Cards;
using UnityEngine;

using EventSender = UnityLibrary.Additions.EventSender;

namespace CasinoCardGame.Logic.Pile
{
    public sealed class TeamPile : IPile
    {
        /// <summary>
        /// Copies the sequence into a list, so later changes to the passed collection don't change
        /// the team, then subscribes to each member's changes.
        /// </summary>
        public TeamPile(IEnumerable<IPile> playersPiles)
        {
            this.playersPiles = playersPiles.ToList();

            foreach (var pile in this.playersPiles)
            {
                pile.CardsChanged += OnCardsChanged;
            }
        }

        private readonly List<IPile> playersPiles = new List<IPile>();

        /// <summary>
        /// Builds a new list on every read, with members' cards in constructor order.
        /// </summary>
        IEnumerable<ICard> IPile.Cards
        {
            get
            {
                var cards = new List<ICard>();
                foreach (var item in playersPiles)
                {
                    cards.AddRange(item.Cards);
                }
                return cards;
            }
        }

        private readonly List<ICard> cleanCards = new List<ICard>();

        IEnumerable<ICard> IPile.CleanCards
        {
            get { return cleanCards; }
        }

        public event Action CardsChanged;
        private int score;
        private bool spades;
        private bool cardsMajority;

        /// <summary>
        /// The score kept here plus each member's current score; e.g. members at 3 and 4 with 2
        /// kept here give 9.
        /// </summary>
        int IPile.Score
        {
            get
            {
                int result = 0;
                foreach (var pile in playersPiles)
                {
                    result += pile.Score;
                }
                return score + result;
            }
        }

        /// <summary>
        /// Cards belong in the member piles; adding here only logs an error and changes nothing.
        /// </summary>
        void IPile.Add(ICard card)
        {
            Debug.LogError("TeamPile: you are trying to add a card to a team's pile!");
        }

        /// <summary>
        /// Each member clear can raise that member's CardsChanged and so rerun OnCardsChanged; the
        /// team then raises its own event once more after emptying the clean cards.
        /// </summary>
        void IPile.ClearCards()
        {
            foreach (var item in playersPiles)
            {
                item.ClearCards();
            }
            cleanCards.Clear();
            EventSender.SendEvent(CardsChanged);
        }

        /// <summary>
        /// Adds the given card to cleanCards once if any member pile holds a card listed in
        /// GameSettingsTable.CardsWithPoints; the return stops at the first match. Unlike
        /// AddCleanCard, it neither checks for duplicates nor raises CardsChanged.
        /// </summary>
        void IPile.TableCleaning(ICard card)
        {
            foreach (var pile in playersPiles)
            {
                foreach (var pileCard in pile.Cards)
                {
                    if (GameSettingsTable.CardsWithPoints.Any(cp => cp == pileCard.Parameters))
                    {
                        cleanCards.Add(card);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the once-per-round flags so both bonuses can be won again, and adds one point per
        /// clean card to the kept score; e.g. 3 clean cards add 3. The clean list stays until
        /// ClearCards.
        /// </summary>
        void IPile.RoundOver()
        {
            spades = false;
            cardsMajority = false;
            if (cleanCards.Any())
            {
                score += cleanCards.Count;
            }
        }

        void IPile.AddCleanCard(ICard card)
        {
            // Compares references, so the same card object is added at most once.
            if (cleanCards.All(c => c != card))
            {
                cleanCards.Add(card);
                EventSender.SendEvent(CardsChanged);
            }
        }

        private void OnCardsChanged()
        {
            List<ICard> cards = new List<ICard>();
            foreach (var pile in playersPiles)
            {
                cards.AddRange(pile.Cards);
            }

            var cardsCount = cards.Count;

            // The 27-cards bonus of 2 is given once per round, as the spades one is.
            if (cardsCount.Equals(GameSettingsTable.MIN_CARDS_COUNT) && !cardsMajority)
            {
                cardsMajority = true;
                this.score += GameSettingsTable.SCORE_FOR_CARDS;
            }

            // The bonus is given only when the count equals MIN_SPADES_COUNT exactly, so a single
            // change that skips past that value gives none; the card-count check above works the
            // same way.
            var spadesCount = cards.Count(card => card.Suit.Equals(CardSuit.Spades));

            if (spadesCount.Equals(GameSettingsTable.MIN_SPADES_COUNT) && !this.spades)
            {
                this.spades = true;
                this.score += GameSettingsTable.SCORE_FOR_SPADE;
            }

            EventSender.SendEvent(CardsChanged);
        }
    }
}
