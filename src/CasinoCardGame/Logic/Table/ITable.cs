/*
 * Describes the table as a set of cells. Cards are added with an owner string, builds are made
 * from a card, a weight and an owner, and events report cell creation, selection and removal.
 * CreateCell takes a card list with construct and duplicate flags, a forbidden player id, a weight
 * and an owner.
 */
using System;
using CasinoCardGame.Logic.Cards;
using System.Collections.Generic;


namespace CasinoCardGame.Logic.Table
{
    public interface ITable
    {
        event Action<ICell> CellCreated;
        event Action CellsSelected;
        event Action<ICell> CellRemoved;

        IEnumerable<ICell> SelectedCells { get; }

        void CleanSelectedCells();

        IEnumerable<ICell> Cells { get; }

        void Add(ICard card, string owner);

        bool IsMine(ICell cell, string teamName);

        void MakeSingleBuild(ICard card, int weight, string forbiddenPlayerId, string owner);
        void MakeMultipleBuild(ICard card, int weight, string owner);

        void Remove(ICell cell);

        void CleanTable();

        void CreateCell(List<ICard> cards, bool construct,
                        string forbiddenPlayerId, bool duplicate, int weight,
                        string owner);
    }
}
