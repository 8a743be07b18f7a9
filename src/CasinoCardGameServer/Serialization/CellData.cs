/*
 * One table cell as sent between players: its card ids, construct and duplicate flags, the id held
 * in ForbiddenPlayerId, and a weight. The cards are stored as passed, without a copy.
 */
using System.Collections.Generic;

namespace CasinoCardGameServer.Serialization {
    public sealed class CellData {
        public readonly IEnumerable<int> Cards = new List<int>();
        public readonly bool Construct = false;
        public readonly string ForbiddenPlayerId = string.Empty;
        public readonly bool Duplicate = false;
        public readonly int Weight = 0;

        public CellData(IEnumerable<int> cards, bool construct, string forbiddenPlayerId, bool duplicate, int weight) {
            Cards = cards;
            Construct = construct;
            ForbiddenPlayerId = forbiddenPlayerId;
            Duplicate = duplicate;
            Weight = weight;
        }
    }
}
