/*
 * Wraps a server connection for the lobby. The outgoing methods build messages whose type is a
 * MessageTypes name, and OnMessageGet turns incoming messages into the four events. Each event
 * starts with an empty handler, so raising it needs no null check. LeaveLobby disconnects,
 * detaches and removes the lobby from Container, and InvitationAccepted calls it right after
 * sending.
 */
namespace CasinoCardGame.Logic
{
    using CasinoCardGameServer.Serialization;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityLibrary.Services;
    using PlayerIOClient;
    

    public sealed class GameLobby
        : IService
    {
        public event Action<string, string, byte[]> UserConnected = (b, c, e) => { };

        public event Action<string> UserDisconnected = b => { };

        public event Action<string, string, string> InviteGot = (b, c, e) => { };

        public event Action<IEnumerable<PlayerData>> UsersDataGot = b => { };

        private readonly Connection connection;

        public GameLobby(Connection connection)
        {
            this.connection = connection;
            // Subscribes here; LeaveLobby detaches the same handler.
            connection.OnMessage += this.OnMessageGet;
        }

        Type IService.ServiceType
        {
            get { return typeof(GameLobby); }
        }

        public void GetUsersData()
        {
            // The reply is handled by the ConnectedUsers branch of OnMessageGet.
            this.connection.Send(MessageTypes.ConnectedUsers.ToString(), string.Empty);
        }

        public void InvitationAccepted(string receiverId)
        {
            // Message type strings are the enum member names, so renaming a member changes what is
            // sent and matched.
            Message message = Message.Create(MessageTypes.InvitionAccept.ToString());
            message.Add(receiverId);
            this.connection.Send(message);
            // Accepting an invitation leaves the lobby immediately after the message is sent.
            LeaveLobby();
        }

        public void InviteUser(string receiverId, string roomId)
        {
            Message message = Message.Create(MessageTypes.InviteUser.ToString());
            message.Add(receiverId);
            message.Add(roomId);
            this.connection.Send(message);
        }
        
        public void SendNickname(string nickname)
        {
            Message message = Message.Create(MessageTypes.RefreshUserData.ToString());
            message.Add(nickname);
            this.connection.Send(message);
        }
        
        public void LeaveLobby()
        {
            // Only acts while connected; otherwise the handler stays attached and the lobby stays
            // registered in Container.
            if (this.connection.Connected)
            {
                this.connection.Disconnect();
                this.connection.OnMessage -= this.OnMessageGet;
                Container.Remove<GameLobby>();
            }
        }

        private void OnMessageGet(object sender, Message message)
        {
            // Every string in the message is deserialized to PlayerData, but only when the message
            // has more than one entry.
            if (message.Type.Equals(MessageTypes.ConnectedUsers.ToString()) && message.Count > 1)
            {
                List<PlayerData> friendsDatas = new List<PlayerData>();
                for (uint i = 0; i < message.Count; i++)
                {
                    PlayerData data = MultiplayerSerializer.Deserialize<PlayerData>(message.GetString(i));
                    friendsDatas.Add(data);
                }
                this.UsersDataGot(friendsDatas);
            }

            if (message.Type.Equals(MessageTypes.InviteUser.ToString()))
            {
                // An invite carries three strings, raised in the order they arrive.
                this.InviteGot(message.GetString(0), message.GetString(1), message.GetString(2));
            }
            
            if (message.Type.Equals(MessageTypes.UserJoined.ToString()))
            {
                PlayerData data = MultiplayerSerializer.Deserialize<PlayerData>(message.GetString(0));
                // A join message holds one serialized PlayerData, whose nickname, id and icon are
                // raised.
                this.UserConnected(data.PlayerNickname, data.PlayerId, data.PlayerIcon);
            }

            if (message.Type.Equals(MessageTypes.UserLeft.ToString()))
            {
                PlayerData data = MultiplayerSerializer.Deserialize<PlayerData>(message.GetString(0));
                this.UserDisconnected(data.PlayerId);
            }
        }

        private enum MessageTypes
        {
            InviteUser,

            InvitionAccept,

            InvitionCancel,

            ConnectedUsers,

            RefreshUserData,

            UserJoined,

            UserLeft
        }
    }
}
