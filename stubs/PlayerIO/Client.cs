// Stand-in for the Player.IO client (PlayerIO, Client, BigDB, Multiplayer, Connection), written for this
// project's scripts; it talks to the in-process stand-in server in DevServer.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlayerIOClient
{
    public delegate void Callback();

    public delegate void Callback<T>(T value);

    public delegate void MessageReceivedEventHandler(object sender, Message e);

    public sealed class PlayerIOError : Exception
    {
        public PlayerIOError(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Entry point: signs a user in to a game and gives a Client.
    /// </summary>
    public static class PlayerIO
    {
        /// <summary>
        /// The user is authenticationArguments["userId"]. Fails when the server is unreachable
        /// (environment variable PLAYERIO_UNREACHABLE=1, read at each call).
        /// </summary>
        public static void Authenticate(string gameId, string connectionId, Dictionary<string, string> authenticationArguments,
            string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            if (Environment.GetEnvironmentVariable("PLAYERIO_UNREACHABLE") == "1")
            {
                DevServer.Later(() => errorCallback?.Invoke(new PlayerIOError("Unable to connect to the Player.IO server")));
                return;
            }
            var userId = authenticationArguments["userId"];
            DevServer.SignIns.Add(userId);
            var client = new Client(userId);
            DevServer.Later(() => successCallback?.Invoke(client));
        }
    }

    public sealed class Client
    {
        internal Client(string userId)
        {
            ConnectUserId = userId;
            BigDB = new BigDB();
            Multiplayer = new Multiplayer(userId);
        }

        public string ConnectUserId { get; private set; }

        public BigDB BigDB { get; private set; }

        public Multiplayer Multiplayer { get; private set; }
    }

    /// <summary>
    /// Stored objects with int fields, by table and key.
    /// </summary>
    public sealed class BigDB
    {
        public void LoadOrCreate(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // Unlike BigDB, a stored object holds only int fields here, and errorCallback is never
            // called.
            var obj = new DatabaseObject(table, key, new Dictionary<string, int>(DevServer.Object(table, key)));
            DevServer.Later(() => successCallback?.Invoke(obj));
        }
    }

    public sealed class DatabaseObject
    {
        private readonly Dictionary<string, int> fields;

        internal DatabaseObject(string table, string key, Dictionary<string, int> fields)
        {
            Table = table;
            Key = key;
            this.fields = fields;
        }

        public string Table { get; private set; }

        public string Key { get; private set; }

        public int GetInt(string propertyExpression, int defaultValue)
        {
            int value;
            return fields.TryGetValue(propertyExpression, out value) ? value : defaultValue;
        }

        public DatabaseObject Set(string propertyExpression, int value)
        {
            fields[propertyExpression] = value;
            return this;
        }

        public void Save(Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            var stored = DevServer.Object(Table, Key);
            stored.Clear();
            foreach (var field in fields)
            {
                stored[field.Key] = field.Value;
            }
            DevServer.Later(() => successCallback?.Invoke());
        }
    }

    public sealed class RoomInfo
    {
        public string Id { get; internal set; }

        public int OnlineUsers { get; internal set; }
    }

    public sealed class Multiplayer
    {
        private readonly string userId;

        internal Multiplayer(string userId)
        {
            this.userId = userId;
        }

        /// <summary>
        /// Joins the room with that id, creating it with that type when absent.
        /// </summary>
        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
            Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // visible, roomData and joinData are ignored here, unlike Player.IO, which keeps the
            // room data and hands the join data to the room; errorCallback is never called.
            var room = DevServer.FindRoom(roomId);
            if (room == null)
            {
                room = new DevServer.Room(roomId, roomType);
                DevServer.RoomList.Add(room);
            }
            var connection = new Connection(room, userId);
            room.Connections.Add(connection);
            DevServer.Later(() => successCallback?.Invoke(connection));
        }

        public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset,
            Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // searchCriteria, resultLimit and resultOffset are ignored, so every room of the type
            // is listed, where Player.IO filters the rooms and pages the result.
            var rooms = DevServer.RoomList.Where(r => r.Type == roomType)
                .Select(r => new RoomInfo { Id = r.Id, OnlineUsers = r.Connections.Count })
                .ToArray();
            DevServer.Later(() => successCallback?.Invoke(rooms));
        }
    }

    /// <summary>
    /// One user's connection to one room.
    /// </summary>
    public sealed class Connection
    {
        internal readonly DevServer.Room Room;

        internal readonly string UserId;

        internal Connection(DevServer.Room room, string userId)
        {
            Room = room;
            UserId = userId;
            Connected = true;
        }

        public event MessageReceivedEventHandler OnMessage;

        public bool Connected { get; private set; }

        public void Send(string type, params object[] parameters)
        {
            Send(Message.Create(type, parameters));
        }

        public void Send(Message message)
        {
            if (Connected)
            {
                DevServer.Sent.Add(new DevServer.SentMessage(Room.Id, Room.Type, UserId, message));
            }
        }

        public void Disconnect()
        {
            if (Connected)
            {
                Connected = false;
                Room.Connections.Remove(this);
                if (Room.Connections.Count == 0)
                {
                    DevServer.RoomList.Remove(Room);
                }
            }
        }

        internal void Receive(Message message)
        {
            if (Connected && OnMessage != null)
            {
                OnMessage(this, message);
            }
        }
    }
}
