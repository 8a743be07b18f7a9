/*
 * Lists the four card suits, with None as the zero value.
 */
namespace CasinoCardGame.Data
{
    public enum CardSuit
    {
        None,
        Spades,
        Clubs,
        Hearts,
        Diamonds,
    }
}
