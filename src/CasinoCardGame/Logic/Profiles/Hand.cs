namespace CasinoCardGame.Logic.Profiles
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CasinoCardGame.Logic.Cards;
    using UnityLibrary.Additions;

    /// <summary>
    /// Implements the cards a player holds; one of them at most is chosen.
    /// </summary>
    public sealed class Hand : IHand
    {
        /// <summary>
        /// Invokes when a card leaves the hand.
        /// </summary>
        public event Action CardRemoved = () => { };

        /// <summary>
        /// Invokes when a card is chosen, with null when the chosen card is deselected.
        /// </summary>
        public event Action<ICard> CardChosen = c => { };

        /// <summary>
        /// Held cards.
        /// </summary>
        private readonly List<ICard> cards = new List<ICard>();

        /// <summary>
        /// Chosen card.
        /// </summary>
        private ICard selectedCard;

        /// <summary>
        /// Gets the chosen card, null when none is chosen.
        /// </summary>
        public ICard SelectedCard
        {
            get
            {
                return selectedCard;
            }
        }

        /// <summary>
        /// Gets held cards.
        /// </summary>
        public IEnumerable<ICard> Cards
        {
            get
            {
                return cards;
            }
        }

        /// <summary>
        /// Adds the card to the hand.
        /// </summary>
        public void Add(ICard card)
        {
            cards.Add(card);
            card.Selected += OnCardSelected;
        }

        /// <summary>
        /// Orders the cards by weight, then by suit.
        /// </summary>
        public void Sort()
        {
            var sorted = cards.OrderBy(c => c.Weight).ThenBy(c => c.Suit).ToList();
            cards.Clear();
            cards.AddRange(sorted);
        }

        /// <summary>
        /// Removes the card from the hand.
        /// </summary>
        public void Remove(ICard card)
        {
            if (cards.Remove(card))
            {
                card.Selected -= OnCardSelected;

                if (selectedCard == card)
                {
                    selectedCard = null;
                }

                EventSender.SendEvent(CardRemoved);
            }
        }

        /// <summary>
        /// Removes the card with the id from the hand.
        /// </summary>
        public void Remove(int cardId)
        {
            var card = cards.FirstOrDefault(c => c.Id == cardId);
            if (card != null)
            {
                Remove(card);
            }
        }

        /// <summary>
        /// Chooses a selected card, deselecting the one chosen before, or clears the choice when
        /// the chosen card is deselected.
        /// </summary>
        private void OnCardSelected(ICard card, bool selected)
        {
            if (selected)
            {
                var previous = selectedCard;
                selectedCard = card;

                if (previous != null && previous != card)
                {
                    previous.Select(false);
                }

                EventSender.SendEvent(CardChosen, card);
            }
            else if (card == selectedCard)
            {
                selectedCard = null;
                EventSender.SendEvent(CardChosen, null);
            }
        }
    }
}
