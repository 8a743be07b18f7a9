/*
 * Describes a playing card as a selectable item: an id, a sprite, a suit, a rank and a numeric
 * weight, plus a Selected event that passes the card and a flag.
 */
using System;
using CasinoCardGame.Data;
using UnityEngine;


namespace CasinoCardGame.Logic.Cards
{
    public interface ICard
    {
        event Action<ICard, bool> Selected;

        int Id { get; }
        Sprite Icon { get; }
        int Weight { get; }
        CardSuit Suit { get; }
        CardRank Rank { get; }
        CardParameters Parameters { get; }

        void Select(bool select);

        void SetSelectionPossibility(bool active);
    }
}
