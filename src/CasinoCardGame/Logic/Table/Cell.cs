namespace CasinoCardGame.Logic.Table
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CasinoCardGame.Logic.Cards;
    using UnityLibrary.Additions;

    /// <summary>
    /// Implements one cell of the table: a single card weighing as the card, or a build of
    /// several cards weighing as the build.
    /// </summary>
    public sealed class Cell : ICell
    {
        /// <summary>
        /// Invokes when the cards of the cell change.
        /// </summary>
        public event Action<IEnumerable<ICard>> Changed = c => { };

        /// <summary>
        /// Invokes when the cell is selected or deselected.
        /// </summary>
        public event Action<bool> Selected = s => { };

        /// <summary>
        /// Cards in the cell.
        /// </summary>
        private readonly List<ICard> cards = new List<ICard>();

        /// <summary>
        /// Name of the team which owns the cell.
        /// </summary>
        private readonly string teamOwner = string.Empty;

        /// <summary>
        /// Weight of the cell.
        /// </summary>
        private int weight;

        /// <summary>
        /// Selection state of the cell.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Indicates a single build.
        /// </summary>
        private bool singleBuild;

        /// <summary>
        /// Indicates a multiple build.
        /// </summary>
        private bool multipleBuild;

        /// <summary>
        /// Player who may not capture the single build.
        /// </summary>
        private string forbiddenPlayerId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Cell"/> class.
        /// </summary>
        /// 
        /// <param name="cards"> Cards of the cell. </param>
        /// <param name="weight"> Weight of the cell. </param>
        /// <param name="teamOwner"> Name of the team which owns the cell. </param>
        public Cell(IEnumerable<ICard> cards, int weight, string teamOwner)
        {
            this.cards.AddRange(cards);
            this.weight = weight;
            this.teamOwner = teamOwner;
        }

        /// <summary>
        /// Gets cards of the cell.
        /// </summary>
        public IEnumerable<ICard> Cards
        {
            get
            {
                return cards;
            }
        }

        /// <summary>
        /// Gets weight of the cell.
        /// </summary>
        public int Weight
        {
            get
            {
                return weight;
            }
        }

        /// <summary>
        /// Gets selection state of the cell.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cell is a single build.
        /// </summary>
        public bool SingleBuild
        {
            get
            {
                return singleBuild;
            }
        }

        /// <summary>
        /// Gets the player who may not capture the single build.
        /// </summary>
        public string ForbiddenPlayerId
        {
            get
            {
                return forbiddenPlayerId;
            }
        }

        /// <summary>
        /// Gets name of the team which owns the cell.
        /// </summary>
        public string TeamOwner
        {
            get
            {
                return teamOwner;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cell is a multiple build.
        /// </summary>
        public bool MultipleBuild
        {
            get
            {
                return multipleBuild;
            }
        }

        /// <summary>
        /// Turns the cell into a single build of the given cards and weight.
        /// </summary>
        public void MakeSingleBuild(IEnumerable<ICard> cards, int weight, string forbiddenPlayerId)
        {
            SetCards(cards, weight);
            singleBuild = true;
            multipleBuild = false;
            this.forbiddenPlayerId = forbiddenPlayerId;
            EventSender.SendEvent(Changed, Cards);
        }

        /// <summary>
        /// Turns the cell into a multiple build of the given cards and weight.
        /// </summary>
        public void MakeMultipleBuild(IEnumerable<ICard> cards, int weight)
        {
            SetCards(cards, weight);
            singleBuild = false;
            multipleBuild = true;
            forbiddenPlayerId = string.Empty;
            EventSender.SendEvent(Changed, Cards);
        }

        /// <summary>
        /// Removes the card from the cell; a cell that is no build then weighs as its cards.
        /// </summary>
        public void Remove(ICard card)
        {
            if (cards.Remove(card))
            {
                if (!singleBuild && !multipleBuild)
                {
                    weight = cards.Sum(c => c.Weight);
                }

                EventSender.SendEvent(Changed, Cards);
            }
        }

        /// <summary>
        /// Selects or deselects the cell.
        /// </summary>
        public void Select(bool select)
        {
            isSelected = select;
            EventSender.SendEvent(Selected, isSelected);
        }

        /// <summary>
        /// Replaces the cards and the weight of the cell.
        /// </summary>
        private void SetCards(IEnumerable<ICard> cards, int weight)
        {
            var newCards = cards.ToList();
            this.cards.Clear();
            this.cards.AddRange(newCards);
            this.weight = weight;
        }
    }
}
