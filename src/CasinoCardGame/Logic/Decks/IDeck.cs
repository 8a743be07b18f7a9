/*
 * Deck contract: IsEmpty reports exhaustion and Get returns a single card.
 */
using CasinoCardGame.Logic.Cards;


namespace CasinoCardGame.Logic.Decks
{
    public interface IDeck
    {
        bool IsEmpty { get; }

        ICard Get();
    }
}
