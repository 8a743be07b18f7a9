using ValviLix.UnityDatabase;

namespace CasinoCardGame.Serialization {
    public sealed class TurnOverData {
        /// <summary>
        /// Defaults to INVALID_ID, but the constructor always overwrites it.
        /// </summary>
        public readonly int CardId = IdGenerator.INVALID_ID;
        public readonly string PlayerId = string.Empty;

        public TurnOverData(int cardId, string playerId) {
            CardId = cardId;
            PlayerId = playerId;
        }
    }
}
