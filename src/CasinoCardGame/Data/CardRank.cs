/*
 * Enumerates card ranks from Ace to King. None is the zero value, so Ace is 1 and King is 13.
 */
namespace CasinoCardGame.Data
{
    public enum CardRank
    {
        None,
        Ace,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King,
    }
}
