/*
 * Declares a pile with its cards, a separate set of clean cards and a Score. It has a CardsChanged
 * event and operations to add, clear, clean the table and end a round.
 */
using CasinoCardGame.Logic.Cards;
using System.Collections.Generic;
using System;


namespace CasinoCardGame.Logic.Pile
{
    public interface IPile
    {
        event Action CardsChanged;

        IEnumerable<ICard> Cards { get; }
        IEnumerable<ICard> CleanCards { get; }

        int Score { get; }

        void Add(ICard card);

        void ClearCards();

        void TableCleaning(ICard card);

        void RoundOver();

        void AddCleanCard(ICard card);
    }
}
