// Stand-in for the Player.IO server side: a plain in-process server (sign-ins, stored objects, rooms) that runs
// no room or lobby logic; tests and the host drive it through this class. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayerIOClient
{
    /// <summary>
    /// Control of the stand-in server. It records what each connection sends and delivers what a test
    /// or tool makes the server send. Every client callback arrives on a later frame (Engine.Post).
    /// </summary>
    public static class DevServer
    {
        private static readonly Dictionary<string, Dictionary<string, int>> objects = new Dictionary<string, Dictionary<string, int>>();

        internal static readonly List<Room> RoomList = new List<Room>();

        /// <summary>
        /// Every message a client sent on an open connection, in order.
        /// </summary>
        public static readonly List<SentMessage> Sent = new List<SentMessage>();

        /// <summary>
        /// The user id of every accepted sign-in, in order.
        /// </summary>
        public static readonly List<string> SignIns = new List<string>();

        /// <summary>
        /// The open rooms (a room closes when its last connection disconnects).
        /// </summary>
        public static IEnumerable<Room> Rooms
        {
            get { return RoomList.ToList(); }
        }

        /// <summary>
        /// Forgets accounts, rooms, sent messages and sign-ins; open connections are closed silently.
        /// </summary>
        public static void Reset()
        {
            foreach (var connection in RoomList.SelectMany(r => r.Connections).ToList())
            {
                connection.Disconnect();
            }
            objects.Clear();
            RoomList.Clear();
            Sent.Clear();
            SignIns.Clear();
        }

        public static Room FindRoom(string roomId)
        {
            return RoomList.FirstOrDefault(r => r.Id == roomId);
        }

        /// <summary>
        /// An int field of a stored object (0 when absent).
        /// </summary>
        public static int GetInt(string table, string key, string property)
        {
            int value;
            return Object(table, key).TryGetValue(property, out value) ? value : 0;
        }

        public static void SetInt(string table, string key, string property, int value)
        {
            Object(table, key)[property] = value;
        }

        /// <summary>
        /// Sends a message from the server to every connection of the room; each gets it on a later
        /// frame through OnMessage. Returns how many connections it was sent to.
        /// </summary>
        public static int Deliver(string roomId, string type, params object[] parameters)
        {
            return Deliver(roomId, Message.Create(type, parameters));
        }

        public static int Deliver(string roomId, Message message)
        {
            var room = FindRoom(roomId);
            if (room == null)
            {
                return 0;
            }
            var connections = room.Connections.ToList();
            Later(() =>
            {
                foreach (var connection in connections)
                {
                    connection.Receive(message);
                }
            });
            return connections.Count;
        }

        internal static Dictionary<string, int> Object(string table, string key)
        {
            Dictionary<string, int> fields;
            if (!objects.TryGetValue(table + "/" + key, out fields))
            {
                fields = new Dictionary<string, int>();
                objects[table + "/" + key] = fields;
            }
            return fields;
        }

        internal static void Later(Action action)
        {
            Engine.Post(action);
        }

        public sealed class Room
        {
            internal readonly List<Connection> Connections = new List<Connection>();

            internal Room(string id, string type)
            {
                Id = id;
                Type = type;
            }

            public string Id { get; private set; }

            public string Type { get; private set; }

            /// <summary>
            /// The user id of each open connection, in joining order.
            /// </summary>
            public IEnumerable<string> UserIds
            {
                get { return Connections.Select(c => c.UserId).ToList(); }
            }
        }

        public sealed class SentMessage
        {
            internal SentMessage(string roomId, string roomType, string userId, Message message)
            {
                RoomId = roomId;
                RoomType = roomType;
                UserId = userId;
                Message = message;
            }

            public string RoomId { get; private set; }

            public string RoomType { get; private set; }

            public string UserId { get; private set; }

            public Message Message { get; private set; }

            public override string ToString()
            {
                return string.Format("{0} ({1}) {2}: {3}", RoomId, RoomType, UserId, Message);
            }
        }
    }
}
