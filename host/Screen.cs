using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the screen shows and what a player does with it. An object is addressed by the path of
    /// names from its scene root, e.g. "Canvas/MainMenu/PracticeButton"; a name shared by siblings
    /// gets "#2", "#3"... in creation order, e.g. "Canvas/Player/Hand/Card(Clone)#2".
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// One line per shown object that has a label, a picture, a button or an input field: its
        /// path, then "text", &lt;sprite name&gt; (&lt;picture WxH&gt; when unnamed, with " green"
        /// or " rgb(r,g,b)" when tinted), [button] or [button, not interactable], [input "text"].
        /// Inactive objects, objects scaled to nothing, disabled images and buttons, and images
        /// without a sprite are left out.
        /// </summary>
        public static List<string> Look()
        {
            var lines = new List<string>();
            foreach (var pair in Paths())
            {
                var go = pair.Key;
                if (!go.activeInHierarchy || Hidden(go.transform))
                {
                    continue;
                }
                var parts = new List<string>();
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled)
                {
                    parts.Add("\"" + text.text + "\"");
                }
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.sprite != null)
                {
                    var c = image.color;
                    var name = image.sprite.name != string.Empty ? image.sprite.name : image.sprite.texture != null ? "picture " + image.sprite.texture.width + "x" + image.sprite.texture.height : "picture";
                    parts.Add("<" + name + (c.r == 1f && c.g == 1f && c.b == 1f ? "" : c.r == 0f && c.g == 1f && c.b == 0f ? " green" : string.Format(CultureInfo.InvariantCulture, " rgb({0:0.##},{1:0.##},{2:0.##})", c.r, c.g, c.b)) + ">");
                }
                var button = go.GetComponent<Button>();
                if (button != null && button.enabled)
                {
                    parts.Add(button.interactable ? "[button]" : "[button, not interactable]");
                }
                var input = go.GetComponent<InputField>();
                if (input != null && input.enabled)
                {
                    parts.Add("[input \"" + input.text + "\"]");
                }
                if (parts.Count > 0)
                {
                    lines.Add(pair.Value + " " + string.Join(" ", parts));
                }
            }
            return lines;
        }

        /// <summary>
        /// The live in-scene object at that path (active or not), or null.
        /// </summary>
        public static GameObject Find(string path)
        {
            return Paths().Where(p => p.Value == path).Select(p => p.Key).FirstOrDefault();
        }

        /// <summary>
        /// Clicks the button at the path: invokes its onClick when it is shown, enabled and
        /// interactable. Returns null when clicked, else why not. Run frames afterwards.
        /// </summary>
        public static string Click(string path)
        {
            var go = Find(path);
            var button = go != null ? go.GetComponent<Button>() : null;
            if (button == null)
            {
                return "no button at " + path;
            }
            if (!go.activeInHierarchy || Hidden(go.transform) || !button.enabled)
            {
                return "not shown: " + path;
            }
            if (!button.interactable)
            {
                return "not interactable: " + path;
            }
            button.onClick.Invoke();
            return null;
        }

        /// <summary>
        /// Types the text into the input field at the path (replacing its text). Returns null when
        /// typed, else why not.
        /// </summary>
        public static string Type(string path, string text)
        {
            var go = Find(path);
            var input = go != null ? go.GetComponent<InputField>() : null;
            if (input == null)
            {
                return "no input field at " + path;
            }
            if (!go.activeInHierarchy || Hidden(go.transform))
            {
                return "not shown: " + path;
            }
            input.text = text;
            return null;
        }

        /// <summary>
        /// Whether the object is the one shown at the path, e.g. Shown("Canvas/MainMenu").
        /// </summary>
        public static bool Shown(string path)
        {
            var go = Find(path);
            return go != null && go.activeInHierarchy && !Hidden(go.transform);
        }

        /// <summary>
        /// The text of the label at the path, or null.
        /// </summary>
        public static string TextOf(string path)
        {
            var go = Find(path);
            var text = go != null ? go.GetComponent<Text>() : null;
            return text != null ? text.text : null;
        }

        private static bool Hidden(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t.localScale.x == 0f || t.localScale.y == 0f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every live in-scene object with its path, in creation order.
        /// </summary>
        private static List<KeyValuePair<GameObject, string>> Paths()
        {
            var objects = Engine.SceneObjects.ToList();
            var counts = new Dictionary<(Transform, string), int>();
            var names = new Dictionary<GameObject, string>();
            foreach (var go in objects)
            {
                var key = (go.transform.parent, go.name);
                counts.TryGetValue(key, out int n);
                counts[key] = ++n;
                names[go] = n > 1 ? go.name + "#" + n : go.name;
            }
            var result = new List<KeyValuePair<GameObject, string>>();
            foreach (var go in objects)
            {
                var path = names[go];
                for (var t = go.transform.parent; t != null; t = t.parent)
                {
                    path = names[t.gameObject] + "/" + path;
                }
                result.Add(new KeyValuePair<GameObject, string>(go, path));
            }
            return result;
        }
    }
}
