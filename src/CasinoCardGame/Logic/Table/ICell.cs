/*
 * Describes one table cell holding cards with a weight and a selection state. It carries build
 * data: single builds also take a forbidden player id, while multiple builds take only cards and
 * weight. Changed passes the current cards and Selected passes a flag.
 */
using System;
using CasinoCardGame.Logic.Cards;
using System.Collections.Generic;


namespace CasinoCardGame.Logic.Table
{
    public interface ICell
    {
        event Action<IEnumerable<ICard>> Changed;
        event Action<bool> Selected;

        IEnumerable<ICard> Cards { get; }

        int Weight { get; }
        bool IsSelected { get; }
        bool SingleBuild { get; }
        string ForbiddenPlayerId { get; }
        string TeamOwner { get; }
        bool MultipleBuild { get; }

        void MakeSingleBuild(IEnumerable<ICard> cards, int weight,
                             string forbiddenPlayerId);
        void MakeMultipleBuild(IEnumerable<ICard> cards, int weight);

        void Remove(ICard card);

        void Select(bool select);
    }
}
