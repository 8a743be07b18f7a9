/*
 * One player's card ids for the serializer; ToList copies the cards, so later changes to the
 * caller's sequence don't show here.
 */
using System.Collections.Generic;
using System.Linq;

namespace CasinoCardGameServer.Serialization {
    public sealed class CardsData {
        public readonly string PlayerId = string.Empty;
        public readonly IEnumerable<int> Cards = new List<int>();

        public CardsData(string playerId, IEnumerable<int> cards) {
            PlayerId = playerId;
            Cards = cards.ToList();
        }
    }
}
