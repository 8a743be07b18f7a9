namespace CasinoCardGame.Serialization {
    public sealed class TurnOverData {
        /// <summary>
        /// Defaults to -1, but the constructor always overwrites it.
        /// </summary>
        public readonly int CardId = -1;
        public readonly string PlayerId = string.Empty;

        public TurnOverData(int cardId, string playerId) {
            CardId = cardId;
            PlayerId = playerId;
        }
    }
}
