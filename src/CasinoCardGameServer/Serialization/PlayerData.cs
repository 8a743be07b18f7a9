/*
 * A player's id, name, nickname, team number and icon bytes as exchanged in multiplayer messages.
 * The team number is kept as text, and the icon has no default, so it may be null.
 */
namespace CasinoCardGameServer.Serialization {
    public sealed class PlayerData {
		public readonly string PlayerId = string.Empty;
		public readonly string PlayerName = string.Empty;
		public readonly string PlayerNickname = string.Empty;
		public readonly string TeamNumber = string.Empty;
		public readonly byte[] PlayerIcon;

		public PlayerData(string playerId, string playerName, string playerNickname, string teamNumber, byte[] playerIcon) {
            PlayerId = playerId;
			PlayerName = playerName;
			PlayerNickname = playerNickname;
			TeamNumber = teamNumber;
			PlayerIcon = playerIcon;
        }
    }
}
