/*
 * Describes a player's hand: cards are added, sorted and removed by reference or by int id, with
 * events for removal and for a chosen card.
 */
using System;
using CasinoCardGame.Logic.Cards;
using System.Collections.Generic;


namespace CasinoCardGame.Logic.Profiles
{
    public interface IHand
    {
        event Action CardRemoved;
        event Action<ICard> CardChosen;

        ICard SelectedCard { get; }
        IEnumerable<ICard> Cards { get; }

        void Add(ICard card);

        void Sort();

        void Remove(ICard card);
        void Remove(int cardId);
    }
}
