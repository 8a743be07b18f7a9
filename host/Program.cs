using System;
using System.Globalization;
using System.Linq;
using PlayerIOClient;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game and reads one command a line from standard input, running one virtual
    /// second of frames after each command that acts:
    ///   look | click PATH | type PATH TEXT | key NAME | gui LABEL | wait SECONDS | quit
    ///   server [ROOM TYPE ARG...]  (plays the stand-in server's part; see ShowServer below)
    /// End of input quits, as does the game's own Application.Quit.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Launcher.Launch();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
                string error = null;
                switch (command)
                {
                    case "":
                        continue;
                    case "look":
                        Screen.Look().ForEach(Console.WriteLine);
                        continue;
                    case "server":
                        if (rest.Length == 0)
                        {
                            ShowServer();
                            continue;
                        }
                        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length < 2 || DevServer.Deliver(words[0], words[1], Arguments(words)) == 0)
                        {
                            error = "server ROOM TYPE ARG...: no open room " + words[0];
                        }
                        break;
                    case "quit":
                        Application.Quit();
                        Engine.Frame();
                        return;
                    case "click":
                        error = Screen.Click(rest);
                        break;
                    case "type":
                        int split = rest.IndexOf(' ');
                        error = Screen.Type(split < 0 ? rest : rest.Substring(0, split), split < 0 ? string.Empty : rest.Substring(split + 1));
                        break;
                    case "key":
                        KeyCode key;
                        if (Enum.TryParse(rest, true, out key))
                        {
                            Engine.PressKey(key);
                        }
                        else
                        {
                            error = "no key " + rest;
                        }
                        break;
                    case "gui":
                        Engine.ClickGui(rest);
                        break;
                    case "wait":
                        float seconds;
                        if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        {
                            Engine.RunFor(seconds);
                            continue;
                        }
                        error = "wait SECONDS";
                        break;
                    default:
                        error = "commands: look, click PATH, type PATH TEXT, key NAME, gui LABEL, wait SECONDS, quit";
                        break;
                }
                if (error != null)
                {
                    Console.WriteLine(error);
                    continue;
                }
                Engine.RunFor(1f);
            }
            if (!Engine.QuitRequested)
            {
                Application.Quit();
                Engine.Frame();
            }
        }

        private static int sentShown;

        /// <summary>
        /// `server` alone: the stand-in server's open rooms, then what the game sent since the
        /// last `server`, so a person can answer in the server's place.
        /// </summary>
        private static void ShowServer()
        {
            foreach (var room in DevServer.Rooms)
            {
                Console.WriteLine("room {0} ({1}): {2}", room.Id, room.Type, string.Join(" ", room.UserIds));
            }
            DevServer.Sent.Skip(sentShown).ToList().ForEach(sent => Console.WriteLine("sent " + sent));
            sentShown = DevServer.Sent.Count;
        }

        /// <summary>
        /// The message's values: whole numbers as ints, the rest as text.
        /// </summary>
        private static object[] Arguments(string[] words)
        {
            int number;
            return words.Skip(2).Select(word => int.TryParse(word, out number) ? number : (object)word).ToArray();
        }
    }
}
