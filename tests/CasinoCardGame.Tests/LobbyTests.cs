/*
 * Drives the main menu's users panel against the lobby room, with the test playing the server
 * side. It delivers lobby messages through DevServer and reads what the client sent from
 * DevServer.Sent. Open launches, sets the player's points on the server and opens the panel, and
 * it stores the signed-in id in me for later steps. Lobby, User, Names and Sent are the shared
 * helpers: they deliver a message, build a user's JSON, read the listed names and fetch the values
 * of a sent message.
 */
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Logic.Profiles;
using Facebook.MiniJSON;
using Host;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The lobby room ServerPlatform joins: connected users, invitations sent with bots, and
    /// invitations received; the lobby's messages delivered by the test.
    /// </summary>
    public class LobbyTests : GameTest
    {
        /// <summary>
        /// The first listed row; clicking it twice leaves nobody chosen, as
        /// NobodyChosenSendsNothing shows.
        /// </summary>
        private const string Rows = "Canvas/Users/Guests/Content/GuestUser(Clone)";
        private const string Invited = "Bob has invited you to a game. Do You want to play?";

        private string me;

        [Fact]
        public void UsersAreListedOneIsInvitedWithBotsAndAnInvitationIsAccepted()
        {
            Open(0);
            Assert.Equal("Lobby", DevServer.Sent.Single(s => s.Message.Type == "ConnectedUsers").RoomId);
            // The player's own entry is not listed, and UserLeft removes Cy, so Bob and Dee
            // remain.
            Lobby("ConnectedUsers", User(me, "Ann"), User("b", "Bob"), User("c", "Cy"));
            Lobby("UserJoined", User("d", "Dee"));
            Lobby("UserLeft", User("c", "Cy"));
            Assert.Equal(new[] { "Bob", "Dee" }, Names());

            // Chooses Bob, asks for bots, then invites. A Game room is made, the invitation
            // carries Bob's id and that room's id, the room gets 2 bots, and the client leaves the
            // lobby.
            Click(Rows, "Canvas/Users/Guests/BotsButton", "Canvas/Users/Guests/InviteButton");
            var room = DevServer.Rooms.Single(r => r.Type == "Game").Id;
            Assert.Equal(new object[] { "b", room }, Sent("InviteUser", "Lobby"));
            Assert.Equal(new object[] { 2 }, Sent("SetBotCount", room));
            Assert.Null(DevServer.FindRoom("Lobby"));
            Assert.Equal("Waiting for players...", Screen.TextOf("Canvas/Message/Text"));

            // Back in the menu (lobby joined again), Bob's invitation is accepted.
            Click("Canvas/Message/CloseButton");
            // Points are set on the server before the invitation arrives; 100 is enough to accept,
            // while 99 later is refused.
            DevServer.SetInt("PlayerObjects", me, "Points", 100);
            // InviteUser carries the inviter's nickname, id and room id, and the invitation text
            // is built from the nickname.
            Lobby("InviteUser", "Bob", "b", "room-9");
            Assert.Equal(Invited, Screen.TextOf("Canvas/Invite/Text"));
            Click("Canvas/Invite/AcceptButton");
            Assert.Equal(new[] { me }, DevServer.FindRoom("room-9").UserIds);
            Assert.Equal(new object[] { "b" }, Sent("InvitionAccept", "Lobby"));
            Assert.Null(DevServer.FindRoom("Lobby"));
            Assert.False(Screen.Shown("Canvas/Invite"));
            Assert.Equal("Waiting for players...", Screen.TextOf("Canvas/Message/Text"));
        }

        [Fact]
        public void NobodyChosenSendsNothing()
        {
            Open(0);
            Lobby("ConnectedUsers", User(me, "Ann"), User("b", "Bob"));
            // Clicking the row twice unchooses Bob, so Invite has nobody to send to and shows
            // nothing.
            Click(Rows, Rows, "Canvas/Users/Guests/InviteButton");
            Assert.False(Screen.Shown("Canvas/Message"));
            Assert.Null(Sent("InviteUser", "Lobby"));
            Assert.DoesNotContain(DevServer.Rooms, r => r.Type == "Game");
        }

        [Fact]
        public void TooFewPointsOfferTheShopInsteadOfAGame()
        {
            // Starts with -1 points so that inviting is refused.
            Open(-1);
            Lobby("ConnectedUsers", User(me, "Ann"), User("b", "Bob"));
            Click(Rows, "Canvas/Users/Guests/InviteButton");
            Assert.Equal("Not enough points. Would you like to buy more?", Screen.TextOf("Canvas/Choice/Text"));
            // Cancel and then Invite shows the same offer again, so the check is made on each
            // press.
            Click("Canvas/Choice/CancelButton", "Canvas/Users/Guests/InviteButton");
            Assert.True(Screen.Shown("Canvas/Choice"));
            Click("Canvas/Choice/CancelButton", "Canvas/Users/CloseButton");

            // Cancel hides the invitation and listens again; accepting below 100 points joins nothing.
            Lobby("InviteUser", "Cy", "c", "room-8");
            Click("Canvas/Invite/CancelButton");
            Assert.False(Screen.Shown("Canvas/Invite"));
            Lobby("InviteUser", "Bob", "b", "room-9");
            Assert.Equal(Invited, Screen.TextOf("Canvas/Invite/Text"));
            // 99 is one short of the 100 that accepting needs.
            DevServer.SetInt("PlayerObjects", me, "Points", 99);
            Click("Canvas/Invite/AcceptButton");
            Assert.Equal("Not enough points. Would you like to buy more?", Screen.TextOf("Canvas/Choice/Text"));
            Assert.Null(Sent("InviteUser", "Lobby"));
            Assert.Null(Sent("InvitionAccept", "Lobby"));
            Assert.DoesNotContain(DevServer.Rooms, r => r.Type == "Game");
        }

        /// <summary>
        /// A launch with that many points, then the menu's users button.
        /// </summary>
        private void Open(int points)
        {
            Assert.True(Launcher.Launch());
            // The id is read right after launch and used to set that account's points on the
            // server.
            me = Container.Get<IPlayerProfile>().Id;
            DevServer.SetInt("PlayerObjects", me, "Points", points);
            Click("Canvas/MainMenu/UsersButton");
            Assert.True(Screen.Shown("Canvas/Users"));
        }

        /// <summary>
        /// A message from the server to the lobby, and the frames that take it in.
        /// </summary>
        private static void Lobby(string type, params object[] parameters)
        {
            // Deliver must return 1 for the message to count as taken in; the half second after it
            // lets the frames handle the message before the screen is read.
            Assert.Equal(1, DevServer.Deliver("Lobby", type, parameters));
            Engine.RunFor(0.5f);
        }

        /// <summary>
        /// A user as the lobby sends one (a PlayerData in MultiplayerSerializer's keys).
        /// </summary>
        private static string User(string id, string nickname)
        {
            // Name and nickname get the same value, so the row shows that nickname.
            return Json.Serialize(new Dictionary<string, object>
            {
                { "id", id }, { "name", nickname }, { "nickname", nickname }, { "team_number", "" }, { "user_icon", new List<object>() }
            });
        }

        private static IEnumerable<string> Names()
        {
            // Keeps each row's Name line and takes the text in quotes; for example, a line ending
            // Name "Bob" gives Bob.
            return Screen.Look().Where(l => l.StartsWith(Rows) && l.Contains("/Name ")).Select(l => l.Substring(l.IndexOf('"')).Trim('"'));
        }

        /// <summary>
        /// The values of the last message of that type the client sent to that room, or null.
        /// </summary>
        private static object[] Sent(string type, string roomId)
        {
            var message = DevServer.Sent.LastOrDefault(s => s.Message.Type == type && s.RoomId == roomId)?.Message;
            // A message's values are read by uint index from 0 to Count - 1.
            return message == null ? null : Enumerable.Range(0, (int)message.Count).Select(i => message[(uint)i]).ToArray();
        }
    }
}
