namespace CasinoCardGame.Data
{
    /// <summary>
    /// Rank and suit of a card, compared by value, so a card's parameters can be found in a list
    /// such as the cards with points.
    /// </summary>
    public sealed class CardParameters
    {
        /// <summary>
        /// Rank of the card.
        /// </summary>
        private readonly CardRank rank;

        /// <summary>
        /// Suit of the card.
        /// </summary>
        private readonly CardSuit suit;

        /// <summary>
        /// Initializes a new instance of the <see cref="CardParameters"/> class with no rank and
        /// no suit.
        /// </summary>
        public CardParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CardParameters"/> class.
        /// </summary>
        /// 
        /// <param name="rank"> Rank of the card. </param>
        /// <param name="suit"> Suit of the card. </param>
        public CardParameters(CardRank rank, CardSuit suit)
        {
            this.rank = rank;
            this.suit = suit;
        }

        /// <summary>
        /// Gets rank of the card.
        /// </summary>
        public CardRank Rank
        {
            get
            {
                return rank;
            }
        }

        /// <summary>
        /// Gets suit of the card.
        /// </summary>
        public CardSuit Suit
        {
            get
            {
                return suit;
            }
        }

        /// <summary>
        /// Two parameters are equal when rank and suit are; null equals only null.
        /// </summary>
        public static bool operator ==(CardParameters left, CardParameters right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            return left.Equals(right);
        }

        public static bool operator !=(CardParameters left, CardParameters right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            var other = obj as CardParameters;
            return !ReferenceEquals(other, null) && other.rank == rank && other.suit == suit;
        }

        public override int GetHashCode()
        {
            return (int)rank * 8 + (int)suit;
        }
    }
}
