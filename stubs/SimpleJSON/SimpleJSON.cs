// Stand-in for SimpleJSON (JSON.Parse, JSONNode, JSONArray), written for this project's scripts over
// System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Null when the text is empty.
        /// </summary>
        public static JSONNode Parse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            using (var document = JsonDocument.Parse(json))
            {
                return JSONNode.From(document.RootElement);
            }
        }
    }

    /// <summary>
    /// A JSON value. A missing key or index gives a node whose Value is "" (and whose keys are missing too).
    /// </summary>
    public class JSONNode
    {
        private readonly Dictionary<string, JSONNode> children;

        private readonly string value;

        public JSONNode()
            : this(string.Empty)
        {
        }

        private JSONNode(string value, Dictionary<string, JSONNode> children = null)
        {
            this.value = value;
            this.children = children;
        }

        public virtual JSONNode this[string key]
        {
            get
            {
                JSONNode child;
                return children != null && key != null && children.TryGetValue(key, out child) ? child : new JSONNode();
            }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONNode(); }
        }

        public virtual string Value
        {
            get { return value; }
        }

        /// <summary>
        /// This node when it is an array, else a new empty array.
        /// </summary>
        public virtual JSONArray AsArray
        {
            // A node that is not an array gives a new empty array here, where SimpleJSON gives
            // null.
            get { return this as JSONArray ?? new JSONArray(new List<JSONNode>()); }
        }

        public override string ToString()
        {
            return value;
        }

        internal static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var children = new Dictionary<string, JSONNode>();
                    foreach (var property in element.EnumerateObject())
                    {
                        children[property.Name] = From(property.Value);
                    }
                    return new JSONNode(string.Empty, children);
                case JsonValueKind.Array:
                    var items = new List<JSONNode>();
                    foreach (var item in element.EnumerateArray())
                    {
                        items.Add(From(item));
                    }
                    return new JSONArray(items);
                case JsonValueKind.String:
                    return new JSONNode(element.GetString());
                case JsonValueKind.Null:
                    return new JSONNode();
                default:
                    return new JSONNode(element.GetRawText());
            }
        }
    }

    /// <summary>
    /// A JSON array; enumerates its items.
    /// </summary>
    public sealed class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> items;

        internal JSONArray(List<JSONNode> items)
        {
            this.items = items;
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(); }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
