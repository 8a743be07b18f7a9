/*
 * One player's pile for the serializer: card ids plus a separate list of clean cards. Both
 * sequences are stored as passed, so a lazy query handed over by Deserialize stays lazy.
 */
using System.Collections.Generic;

namespace CasinoCardGameServer.Serialization {
    public sealed class PileData {
        public readonly string PlayerId = string.Empty;
        public readonly IEnumerable<int> Cards = new List<int>();
        public readonly IEnumerable<int> CleanCards = new List<int>();

        public PileData(string playerId, IEnumerable<int> cards, IEnumerable<int> cleanCards) {
            PlayerId = playerId;
            Cards = cards;
            CleanCards = cleanCards;
        }
    }
}
