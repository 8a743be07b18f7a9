namespace CasinoCardGame.Logic.Cards
{
    using CasinoCardGame.Data.Records;

 using UnityEngine;

    using System;
    using UnityLibrary.Additions;
    using CasinoCardGame.Data;

/// <summary>
    /// Implements logic of the basic card.
    /// </summary>
    public sealed class Card : ICard
    {
        /// <summary>
        /// Select event.
        /// </summary>
        private event Action<ICard, bool> Selected = (b, c) => { };

        /// <summary>
        /// Invokes when card is selected.
        /// </summary>
        event Action<ICard, bool> ICard.Selected
        {
            // Explicit interface event that forwards to the private event, which starts with an
            // empty handler so raising it never meets null.
            add
            {
                Selected += value;
            }

            remove
            {
                Selected -= value;
            }
        }

        /// <summary>
        /// Identifier of the card.
        /// </summary>
        private readonly int id;

        /// <summary>
        /// Gets id of the card.
        /// </summary>
        int ICard.Id
        {
            get 
            { 
                return id; 
            }
        }

        /// <summary>
        /// Icon of the card.
        /// </summary>
        private readonly Sprite icon;

        /// <summary>
        /// Gets icon of the card.
        /// </summary>
        Sprite ICard.Icon
        {
            get 
            { 
                return icon; 
            }
        }

        /// <summary>
        /// Weight of the card in its category (e.g. serial between serials of different suits).
        /// </summary>
        private readonly int weight;

        /// <summary>
        /// Gets weight of the card.
        /// </summary>
        int ICard.Weight
        {
            get 
            { 
                return weight; 
            }
        }

        /// <summary>
        /// Card's params.
        /// </summary>
        private readonly CardParameters parameters = new CardParameters();

        /// <summary>
        /// Indicates pass or fail state for card's selection.
        /// </summary>
        private bool canBeSelected;

        /// <summary>
        /// Gets card suit.
        /// </summary>
        /// 
        /// <value> Card suit. </value>
        CardSuit ICard.Suit
        {
            get
            {
                return parameters.Suit;
            }
        }

        /// <summary>
        /// Gets card rank.
        /// </summary>
        /// 
        /// <value> Card rank. </value>
        CardRank ICard.Rank
        {
            get
            {
                return parameters.Rank;
            }
        }

        /// <summary>
        /// Gets card's parameters.
        /// </summary>
        /// 
        /// <value> Card parameters. </value>
        CardParameters ICard.Parameters
        {
            get 
            { 
                return parameters; 
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Card"/> class.
        /// </summary>
        /// 
        /// <param name="record"> Card's record. </param>
        public Card(CardsRecord record)
        {
            // On a null record the card keeps default id, weight and parameters and a null icon
            // rather than throwing.
            if (record == null)
            {
                Debug.LogError("Card: failed initialize card due to invalid record data.");
                return;
            }

            id = record.Id;
            icon = record.Icon;
            weight = record.Weight;
            // Replaces the default parameters created by the field initializer.
            parameters = new CardParameters(record.Rank, record.Suit);
        }

        /// <summary>
        /// Invokes when user select card.
        /// </summary>
        /// 
        /// <param name="selected"> Value of the selection status. </param>
        void ICard.Select(bool selected)
        {
            // Clicks made while selection is disabled, for example during an animation, are
            // dropped silently rather than queued.
            if (canBeSelected)
            {
                EventSender.SendEvent(Selected, this, selected);
            }
        }

        /// <summary>
        /// Sets card to active state. That means you can select it. 
        /// In other hand you can't select disabled card, may be while executing animation.
        /// </summary>
        /// 
        /// <param name="active"> True - card can be selected. </param>
        void ICard.SetSelectionPossibility(bool active)
        {
            // Cards start unselectable; this must be called with true before Select has any
            // effect.
            canBeSelected = active;
        }

        public override string ToString()
        {
            // Example output: "Ace of Spades weight 3".
            return string.Format("{0} of {1} weight {2}", parameters.Rank, parameters.Suit, weight);
        }
    }
}
