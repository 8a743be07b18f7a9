/*
 * All players of a match; their enumeration order sets the player_N keys in Serialize.
 */
using System.Collections.Generic;

namespace CasinoCardGameServer.Serialization {
    public sealed class TeamsData {
        public readonly IEnumerable<PlayerData> Players = new List<PlayerData>();

        public TeamsData(IEnumerable<PlayerData> players) {
            Players = players;
        }
    }
}
