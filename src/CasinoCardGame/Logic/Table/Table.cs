namespace CasinoCardGame.Logic.Table
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CasinoCardGame.Logic.Cards;
    using UnityLibrary.Additions;
    using UnityLibrary.View;

    /// <summary>
    /// Implements the table: its cells, their selection, builds made from the selected cells and
    /// removal of cells.
    /// </summary>
    public sealed class Table : ITable, IViewerTarget
    {
        /// <summary>
        /// Invokes when a new cell is placed on the table.
        /// </summary>
        public event Action<ICell> CellCreated = c => { };

        /// <summary>
        /// Invokes when any cell of the table is selected or deselected.
        /// </summary>
        public event Action CellsSelected = () => { };

        /// <summary>
        /// Invokes when a cell is taken from the table.
        /// </summary>
        public event Action<ICell> CellRemoved = c => { };

        /// <summary>
        /// Cells on the table, in order of placing.
        /// </summary>
        private readonly List<ICell> cells = new List<ICell>();

        /// <summary>
        /// Gets cells on the table.
        /// </summary>
        public IEnumerable<ICell> Cells
        {
            get
            {
                return cells;
            }
        }

        /// <summary>
        /// Gets the selected cells.
        /// </summary>
        public IEnumerable<ICell> SelectedCells
        {
            get
            {
                return cells.Where(cell => cell.IsSelected);
            }
        }

        /// <summary>
        /// Gets type of the viewer which shows the table.
        /// </summary>
        Type IViewerTarget.TargetType
        {
            get
            {
                return typeof(ITable);
            }
        }

        /// <summary>
        /// Gets the table itself as the viewer's target.
        /// </summary>
        object IViewerTarget.Target
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Deselects every selected cell.
        /// </summary>
        public void CleanSelectedCells()
        {
            foreach (var cell in SelectedCells.ToList())
            {
                cell.Select(false);
            }
        }

        /// <summary>
        /// Places the card as a new cell owned by the team.
        /// </summary>
        public void Add(ICard card, string owner)
        {
            AddCell(new Cell(new List<ICard> { card }, card.Weight, owner));
        }

        /// <summary>
        /// Checks whether the cell is the team's to use: a plain card is anyone's, a build belongs
        /// to the team which made it.
        /// </summary>
        public bool IsMine(ICell cell, string teamName)
        {
            return cell != null && (cell.TeamOwner == teamName || !cell.SingleBuild && !cell.MultipleBuild);
        }

        /// <summary>
        /// Turns the selected cells and the played card into one single build.
        /// </summary>
        public void MakeSingleBuild(ICard card, int weight, string forbiddenPlayerId, string owner)
        {
            CreateCell(TakeSelectedCards(card), true, forbiddenPlayerId, false, weight, owner);
        }

        /// <summary>
        /// Turns the selected cells and the played card into one multiple build.
        /// </summary>
        public void MakeMultipleBuild(ICard card, int weight, string owner)
        {
            CreateCell(TakeSelectedCards(card), false, string.Empty, true, weight, owner);
        }

        /// <summary>
        /// Takes the cell from the table.
        /// </summary>
        public void Remove(ICell cell)
        {
            if (cells.Remove(cell))
            {
                cell.Selected -= OnCellSelected;
                EventSender.SendEvent(CellRemoved, cell);
            }
        }

        /// <summary>
        /// Takes every cell from the table.
        /// </summary>
        public void CleanTable()
        {
            foreach (var cell in cells.ToList())
            {
                Remove(cell);
            }
        }

        /// <summary>
        /// Places one cell of the cards: a multiple build when duplicate, else a single build when
        /// construct, else a plain cell of the given weight.
        /// </summary>
        public void CreateCell(List<ICard> cards, bool construct, string forbiddenPlayerId,
                               bool duplicate, int weight, string owner)
        {
            var cell = new Cell(cards, weight, owner);

            if (duplicate)
            {
                cell.MakeMultipleBuild(cards, weight);
            }
            else if (construct)
            {
                cell.MakeSingleBuild(cards, weight, forbiddenPlayerId);
            }

            AddCell(cell);
        }

        /// <summary>
        /// Removes the selected cells and gives their cards followed by the played card.
        /// </summary>
        private List<ICard> TakeSelectedCards(ICard card)
        {
            var selectedCells = SelectedCells.ToList();
            var cards = selectedCells.SelectMany(cell => cell.Cards).ToList();
            cards.Add(card);

            foreach (var cell in selectedCells)
            {
                Remove(cell);
            }

            return cards;
        }

        /// <summary>
        /// Places the cell on the table.
        /// </summary>
        private void AddCell(ICell cell)
        {
            cells.Add(cell);
            cell.Selected += OnCellSelected;
            EventSender.SendEvent(CellCreated, cell);
        }

        /// <summary>
        /// Reports a change of the selection.
        /// </summary>
        private void OnCellSelected(bool selected)
        {
            EventSender.SendEvent(CellsSelected);
        }
    }
}
