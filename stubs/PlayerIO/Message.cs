// Stand-in for the Player.IO client's Message, written for this project's scripts.
using System.Collections.Generic;
using System.Text;

namespace PlayerIOClient
{
    /// <summary>
    /// A typed message: a type name and an ordered list of values.
    /// </summary>
    public sealed class Message
    {
        private readonly List<object> values = new List<object>();

        public Message(string type, params object[] parameters)
        {
            Type = type;
            Add(parameters);
        }

        public string Type { get; private set; }

        public uint Count
        {
            get { return (uint)values.Count; }
        }

        public object this[uint index]
        {
            get { return values[(int)index]; }
        }

        public static Message Create(string type, params object[] parameters)
        {
            return new Message(type, parameters);
        }

        public void Add(params object[] parameters)
        {
            if (parameters != null)
            {
                // Any value is kept here; Player.IO's Message rejects types it cannot send.
                values.AddRange(parameters);
            }
        }

        public string GetString(uint index)
        {
            return (string)values[(int)index];
        }

        public int GetInt(uint index)
        {
            return (int)values[(int)index];
        }

        public override string ToString()
        {
            var text = new StringBuilder(Type);
            foreach (var value in values)
            {
                text.Append(" | ").Append(value is byte[] bytes ? "byte[" + bytes.Length + "]" : value);
            }
            return text.ToString();
        }
    }
}
