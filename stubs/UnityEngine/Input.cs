// Stand-in for Unity's Input, KeyCode and GUILayout, answering what the host pressed (Engine.PressKey, Engine.ClickGui), written for this project's scripts.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        /// <summary>True during the frame after Engine.PressKey(key).</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        /// <summary>True during the frame after Engine.ClickGui(text); nothing is drawn.</summary>
        public static bool Button(string text, params GUILayoutOption[] options) => Engine.pressed.Contains(text);
    }
}
