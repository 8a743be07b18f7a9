/*
 * Converts the multiplayer message types to and from JSON text with MiniJSON, picking the branch
 * by runtime type in Serialize and by the type argument in Deserialize. Each type is flattened
 * into a string-keyed dictionary whose key names come from the constants below, so both directions
 * must keep using the same constants. Lists of players or cells become one entry per item under
 * indexed keys, and numbers and flags are read back through their text. Unknown types log an
 * error; Serialize then returns an empty string and Deserialize returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace CasinoCardGameServer.Serialization {
	/// <summary>
	/// Outcome of a finished game: whether it was won, the team number, and three flags for the way
	/// it ended. Deserialize falls back to all false with team 0 when a field holds null.
	/// </summary>
	public class GameOverData {
		public readonly bool Win = false;
		public readonly int TeamNumber = 0;
		public readonly bool Disconnect = false;
		public readonly bool Points = false;
		public readonly bool FullHouseClean = false;

		public GameOverData(bool win, int teamNumber, bool disconnect, bool points, bool fullHouseClean) {
			Win = win;
			TeamNumber = teamNumber;
			Disconnect = disconnect;
			Points = points;
			FullHouseClean = fullHouseClean;
		}
	}

    public static class MultiplayerSerializer {
        private const string PLAYER_ID_KEY = "id";
        private const string CARDS_KEY = "cards";
        /// <summary>
        /// Format template: player index 0 gives the key player_0. Serialize writes these keys and
        /// Deserialize looks them up by the same index.
        /// </summary>
        private const string PLAYER_KEY = "player_{0}";
		private const string PLAYER_NAME_KEY = "name";
		private const string PLAYER_NICKNAME_KEY = "nickname";
		private const string TEAM_NUMBER_KEY = "team_number";
        /// <summary>
        /// Same indexed pattern for table cells: cell_0, cell_1 and so on.
        /// </summary>
        private const string CELL_KEY = "cell_{0}";
        private const string CONSTRUCT_KEY = "construct";
        private const string FORBIDDEN_PLAYER_ID_KEY = "forbidden_player_id";
		private const string DUPLICATE_KEY = "duplicate";
		private const string WEIGHT_KEY = "weight";
        private const string CLEAN_CARDS_KEY = "clean";
        private const string CARD_ID_KEY = "card_id";
        private const string WIN_KEY = "win";
        private const string GAME_OVER_BY_DISCONNECT = "disconnect";
        private const string GAME_OVER_BY_POINTS = "points";
        /// <summary>
        /// Used verbatim as a JSON key, spaces included, on both sides.
        /// </summary>
        private const string GAME_OVER_BY_FULL_HOUSE_CLEAN = "full house clean";
		private const string USER_ICON_KEY = "user_icon";
        private const string SENDER_ID_KEY = "sender_id";
        private const string RECEIVER_ID_KEY = "receiver_id";
        private const string STICKER_KEY = "sticker";

        /// <summary>
        /// Tests the object against each known type in turn and serializes the first match. A null
        /// or any other type logs an error and yields an empty string.
        /// </summary>
        public static string Serialize(object obj) {
            string ret = string.Empty;

            if(obj is TeamsData) {
                var teams = obj as TeamsData;
                var jsonTeams = new Dictionary<string, object>();
                // Players is an IEnumerable, so Count() and each ElementAtOrDefault walk it again.
                // The loop index becomes the key suffix, so three players give player_0 to
                // player_2.
                for(int i = 0; i < teams.Players.Count(); i++) {
                    var player = new Dictionary<string, object>();
					player.Add(PLAYER_ID_KEY, teams.Players.ElementAtOrDefault(i).PlayerId);
					player.Add(PLAYER_NAME_KEY, teams.Players.ElementAtOrDefault(i).PlayerName);
					player.Add(PLAYER_NICKNAME_KEY, teams.Players.ElementAtOrDefault(i).PlayerNickname);
					player.Add(TEAM_NUMBER_KEY, teams.Players.ElementAtOrDefault(i).TeamNumber);
					// The icon bytes go in unchanged; Deserialize expects them back as a list of
					// numbers.
					player.Add (USER_ICON_KEY, teams.Players.ElementAtOrDefault (i).PlayerIcon);

                    jsonTeams.Add(string.Format(PLAYER_KEY, i), player);
                }
             
                ret = Json.Serialize(jsonTeams);
            } else if(obj is CardsData) {
                var cardsData = obj as CardsData;
                var jsonCards = new Dictionary<string, object>();
                jsonCards.Add(PLAYER_ID_KEY, cardsData.PlayerId);
                // ToList materializes the sequence once before it is written.
                jsonCards.Add(CARDS_KEY, cardsData.Cards.ToList());
                ret = Json.Serialize(jsonCards);
            } else if(obj is TableData) {
                var tableData = obj as TableData;
                var jsonCells = new Dictionary<string, object>();
                for(int i = 0; i < tableData.Cells.Count(); i++) {
                    // Cells is copied to a list on every pass just to take element i.
                    var cell = tableData.Cells.ToList()[i];
                    var jsonCell = new Dictionary<string, object>();
                    jsonCell.Add(CARDS_KEY, cell.Cards.ToList());
                    jsonCell.Add(CONSTRUCT_KEY, cell.Construct);
                    jsonCell.Add(FORBIDDEN_PLAYER_ID_KEY, cell.ForbiddenPlayerId);
					jsonCell.Add(DUPLICATE_KEY, cell.Duplicate);
					jsonCell.Add(WEIGHT_KEY, cell.Weight);
                    jsonCells.Add(string.Format(CELL_KEY, i), jsonCell);
                }
                ret = Json.Serialize(jsonCells);
            } else if(obj is PileData) {
                var pileData = obj as PileData;
                var jsonPile = new Dictionary<string, object>();
                jsonPile.Add(PLAYER_ID_KEY, pileData.PlayerId);
                jsonPile.Add(CARDS_KEY, pileData.Cards.ToList());
                // Clean cards are written as a second list next to the pile's cards.
                jsonPile.Add(CLEAN_CARDS_KEY, pileData.CleanCards.ToList());
                ret = Json.Serialize(jsonPile);
            } else if(obj is StickerData) {
                var stickerData = obj as StickerData;
                var jsonSticker = new Dictionary<string, object>();
                jsonSticker.Add(SENDER_ID_KEY, stickerData.SenderId);
                jsonSticker.Add(RECEIVER_ID_KEY, stickerData.ReceiverId);
                jsonSticker.Add(STICKER_KEY, stickerData.Sticker);
                ret = Json.Serialize(jsonSticker);
            } else if(obj is CasinoCardGame.Serialization.TurnOverData) {
                var turnOverData = obj as CasinoCardGame.Serialization.TurnOverData;
                var jsonTurnOver = new Dictionary<string, object>();
                jsonTurnOver.Add(CARD_ID_KEY, turnOverData.CardId);
                jsonTurnOver.Add(PLAYER_ID_KEY, turnOverData.PlayerId);
                ret = Json.Serialize(jsonTurnOver);
            } else if(obj is GameOverData) {
				var gameOverData = obj as GameOverData;
				var jsonGameOver = new Dictionary<string, object>();
				jsonGameOver.Add(WIN_KEY, gameOverData.Win);
				jsonGameOver.Add(TEAM_NUMBER_KEY, gameOverData.TeamNumber);
				jsonGameOver.Add(GAME_OVER_BY_DISCONNECT, gameOverData.Disconnect);
				jsonGameOver.Add(GAME_OVER_BY_POINTS, gameOverData.Points);
                // All five fields are always written, so Deserialize's null checks find each one.
                jsonGameOver.Add(GAME_OVER_BY_FULL_HOUSE_CLEAN, gameOverData.FullHouseClean);
				ret = Json.Serialize(jsonGameOver);
            } else {
                Debug.LogError("MultiplayerSerializer: unknown data type!");
            }

            // Stays empty when no branch matched.
            return ret;
        }

        /// <summary>
        /// Deserializes the object with specific type.
        /// </summary>
        /// <returns>The object with specific type.</returns>
        /// <param name="json">Json.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T Deserialize<T>(string json) where T : class {
            // Each branch returns from inside. Reaching the end means the text was not a JSON
            // object or T is unknown, and the caller gets null after a log line.
            System.Type objType = typeof(T);
			if (objType == typeof(PlayerData)) {
				Dictionary<string, object> jsonPlayer = Json.Deserialize(json) as Dictionary<string, object>;

				if (jsonPlayer != null) {
					// Fields here are read without null checks. Each is taken with an as cast, so
					// any value that is not a JSON string, a number included, becomes null.
					string playerId = jsonPlayer [PLAYER_ID_KEY] as string;
					string playerName = jsonPlayer [PLAYER_NAME_KEY] as string;
					string playerNickname = jsonPlayer [PLAYER_NICKNAME_KEY] as string;
					string playerTeamNumber = jsonPlayer [TEAM_NUMBER_KEY] as string;
					// The icon is optional in this branch: without a list under user_icon the
					// player gets a null icon.
					List<object> jsonArray = jsonPlayer [USER_ICON_KEY] as List<object>;
					byte[] playerIcon = null;
					if (jsonArray != null) {
						// Each element goes through its text into byte.Parse, so values must be
						// whole numbers from 0 to 255; 256 or 1.5 would throw.
						playerIcon = jsonArray.Select (ic => byte.Parse (ic.ToString ())).ToArray ();
					}

					return new PlayerData (playerId, playerName, playerNickname, playerTeamNumber, playerIcon) as T;
				}
			} else if (objType == typeof(TeamsData)) {
				Dictionary<string, object> jsonTeams = Json.Deserialize(json) as Dictionary<string, object>;

				if(jsonTeams != null) {
					List<PlayerData> players = new List<PlayerData>();

					// The loop bound is the number of top-level keys, and keys are rebuilt from
					// the index. It therefore relies on exactly player_0 to player_{n-1}, as
					// Serialize writes them: three entries mean reads of player_0, player_1 and
					// player_2.
					for(int i = 0; i < jsonTeams.Count; i++) {
						Dictionary<string, object> jsonPlayer = jsonTeams[string.Format(PLAYER_KEY, i)] as Dictionary<string, object>;

						// An entry that is not a JSON object drops the whole list, and an empty
						// TeamsData comes back instead of a partial one.
						if(jsonPlayer == null) {
							Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
							return new TeamsData(new List<PlayerData>()) as T;
						}

						// These checks catch fields whose value is JSON null; the indexer needs
						// the keys themselves to be present. Nickname is not checked, so a null
						// nickname passes through.
						if(jsonPlayer[PLAYER_ID_KEY] == null || jsonPlayer[PLAYER_NAME_KEY] == null || jsonPlayer[TEAM_NUMBER_KEY] == null || jsonPlayer[USER_ICON_KEY] == null) {
							Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
							return new TeamsData(new List<PlayerData>()) as T;
						}

						string playerId = jsonPlayer[PLAYER_ID_KEY] as string;
						string playerName = jsonPlayer[PLAYER_NAME_KEY] as string;
						string playerNickname = jsonPlayer[PLAYER_NICKNAME_KEY] as string;
						string playerTeamNumber = jsonPlayer[TEAM_NUMBER_KEY] as string;

						List<object> jsonArray = jsonPlayer [USER_ICON_KEY] as List<object>;
						// The icon is required in this branch, as checked above, unlike in the
						// single-player branch.
						byte[] playerIcon = jsonArray.Select (ic => byte.Parse (ic.ToString ())).ToArray ();

						players.Add(new PlayerData(playerId, playerName, playerNickname, playerTeamNumber, playerIcon));
					}

					return new TeamsData(players) as T;
				}
            } else if(objType == typeof(CardsData)) {
                Dictionary<string, object> jsonCardsData = Json.Deserialize(json) as Dictionary<string, object>;

                if(jsonCardsData != null) {
                    // A null player id or card list yields a CardsData with an empty id and no
                    // cards, not null.
                    if(jsonCardsData[PLAYER_ID_KEY] == null || jsonCardsData[CARDS_KEY] == null) {
                        Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
                        return new CardsData(string.Empty, new List<int>()) as T;
                    }

                    string playerId = jsonCardsData[PLAYER_ID_KEY] as string;
                    var jsonCards = jsonCardsData[CARDS_KEY] as List<object>;
                    // Each number is turned into text and parsed back, so the parser's choice of
                    // numeric type doesn't matter. A value such as 7 reads as 7, while 7.5 would
                    // throw.
                    var cards = jsonCards.Select(obj => int.Parse(obj.ToString())).ToList();

                    return new CardsData(playerId, cards) as T;
                }
            } else if(objType == typeof(TableData)) {
                Dictionary<string, object> jsonTable = Json.Deserialize(json) as Dictionary<string, object>;

                if(jsonTable != null) {
                    var cells = new List<CellData>();

                    // As with teams, the count of top-level keys bounds the loop, and cell_0
                    // onward are looked up by index.
                    for(int i = 0; i < jsonTable.Count; i++) {
                        Dictionary<string, object> jsonCell = jsonTable[string.Format(CELL_KEY, i)] as Dictionary<string, object>;

                        // Any bad cell discards every cell read so far and returns an empty table.
                        if(jsonCell == null) {
                            Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
                            return new TableData(new List<CellData>()) as T;
                        }

					if(jsonCell[CARDS_KEY] == null || jsonCell[CONSTRUCT_KEY] == null || jsonCell[FORBIDDEN_PLAYER_ID_KEY] == null || jsonCell[DUPLICATE_KEY] == null || jsonCell[WEIGHT_KEY] == null) {
                            Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
                            return new TableData(new List<CellData>()) as T;
                        }

                        var jsonCards = jsonCell[CARDS_KEY] as List<object>;
                        var cards = jsonCards.Select(card => int.Parse(card.ToString())).ToList();
                        var constructObj = jsonCell[CONSTRUCT_KEY];
                        // Flags go through their text: a JSON true becomes a Boolean that prints
                        // as True, which bool.Parse accepts.
                        var construct = bool.Parse(constructObj.ToString());
                        var forbiddenPlayerId = jsonCell[FORBIDDEN_PLAYER_ID_KEY] as string;
					var duplicateObj = jsonCell[DUPLICATE_KEY];
                        var weightObj = jsonCell[WEIGHT_KEY];
                        // Weight is read like the card numbers, as text passed to int.Parse.
                        var weight = int.Parse(weightObj.ToString());
					var duplicate = bool.Parse (duplicateObj.ToString ());
                        cells.Add(new CellData(cards, construct, forbiddenPlayerId, duplicate, weight));
                    }

                    return new TableData(cells) as T;
                }
            } else if(objType == typeof(PileData)) {
                Dictionary<string, object> jsonPileData = Json.Deserialize(json) as Dictionary<string, object>;

                if(jsonPileData != null) {
                    // Null fields give an empty pile with an empty player id.
                    if(jsonPileData[PLAYER_ID_KEY] == null || jsonPileData[CARDS_KEY] == null || jsonPileData[CLEAN_CARDS_KEY] == null) {
                        Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
                        return new PileData(string.Empty, new List<int>(), new List<int>()) as T;
                    }

                    string playerId = jsonPileData[PLAYER_ID_KEY] as string;
                    var jsonCards = jsonPileData[CARDS_KEY] as List<object>;
                    // Without ToList this stays a lazy query. PileData keeps it as is, so the
                    // parsing runs each time Cards is enumerated and a bad value throws there, not
                    // here.
                    var cards = jsonCards.Select(card => int.Parse(card.ToString()));
                    var jsonCleanCards = jsonPileData[CLEAN_CARDS_KEY] as List<object>;
                    // Clean cards are left lazy in the same way.
                    var cleanCards = jsonCleanCards.Select(card => int.Parse(card.ToString()));

                    return new PileData(playerId, cards, cleanCards) as T;
                }
            } else if(objType == typeof(StickerData)) {
                Dictionary<string, object> jsonStickerData = Json.Deserialize(json) as Dictionary<string, object>;

                if(jsonStickerData != null) {
                    // A null field yields a sticker with empty ids and a zero-length byte array.
                    if(jsonStickerData[SENDER_ID_KEY] == null || jsonStickerData[RECEIVER_ID_KEY] == null || jsonStickerData[STICKER_KEY] == null) {
                        Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
                        return new StickerData(string.Empty, string.Empty, new byte[0]) as T;
                    }

                    string senderId = jsonStickerData[SENDER_ID_KEY] as string;
                    string receiverId = jsonStickerData[RECEIVER_ID_KEY] as string;
                    var jsonArray = jsonStickerData[STICKER_KEY] as List<object>;
                    // Sticker bytes follow the icon rule: each element's text must parse as a byte
                    // from 0 to 255.
                    var sticker = jsonArray.Select(s => byte.Parse(s.ToString())).ToArray();

                    return new StickerData(senderId, receiverId, sticker) as T;
                }
            } else if(objType == typeof(CasinoCardGame.Serialization.TurnOverData)) {
                Dictionary<string, object> jsonTurnOverData = Json.Deserialize(json) as Dictionary<string, object>;

                // This branch has no field checks. Both values go straight through ToString, and
                // the card id must be integer text, so 12 reads as 12.
                if(jsonTurnOverData != null) {
                    var cardIdStr = jsonTurnOverData[CARD_ID_KEY].ToString();
                    var cardId = int.Parse(cardIdStr);
                    var playerId = jsonTurnOverData[PLAYER_ID_KEY].ToString();
                    return new CasinoCardGame.Serialization.TurnOverData(cardId, playerId) as T;
                }
            } else if(objType == typeof(GameOverData)) {
                Dictionary<string, object> jsonGameOverData = Json.Deserialize(json) as Dictionary<string, object>;

                if(jsonGameOverData != null) {
					// All five fields must be non-null. Otherwise the result is not won, team 0,
					// with every end flag false.
					if(jsonGameOverData[WIN_KEY] == null || jsonGameOverData[TEAM_NUMBER_KEY] == null || jsonGameOverData[GAME_OVER_BY_DISCONNECT] == null || jsonGameOverData[GAME_OVER_BY_POINTS] == null || jsonGameOverData[GAME_OVER_BY_FULL_HOUSE_CLEAN] == null) {
                        Debug.LogError("MultiplayerSerializer: received object does not contain needed information!");
						return new GameOverData(false, 0, false, false, false) as T;
                    }

                    // As in the cell branch, flags come back through their text for bool.Parse,
                    // and the team number goes through int.Parse.
                    var winObject = jsonGameOverData[WIN_KEY].ToString();
					var teamNumberStr = jsonGameOverData[TEAM_NUMBER_KEY].ToString();
					var teamNumber = int.Parse(teamNumberStr);
                    var disconnectObject = jsonGameOverData[GAME_OVER_BY_DISCONNECT].ToString();
                    var pointsObject = jsonGameOverData[GAME_OVER_BY_POINTS].ToString();
                    var fullHousObj = jsonGameOverData[GAME_OVER_BY_FULL_HOUSE_CLEAN].ToString();

                    return new GameOverData(bool.Parse(winObject), teamNumber, bool.Parse(disconnectObject), bool.Parse(pointsObject), bool.Parse(fullHousObj)) as T;
                }
            } else {
                // An unknown type logs here and again below before null is returned.
                Debug.LogError("MultiplayerSerializer: unknown data type!");
            }

            Debug.LogError(string.Format("MultiplayerSerializer: failed desserialize type = '{0}'", objType.ToString()));

            return null;
        }
    }
}
