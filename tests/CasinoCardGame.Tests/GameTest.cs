using System;
using System.IO;
using Facebook;
using OnePF;
using PlayerIOClient;
using UnityEngine;
using Xunit;
using Screen = Host.Screen;

// The engine stand-in, the game and the stand-in server hold process-wide state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// Base of the tests: each starts on a new device (its own PlayerPrefs file) with the
    /// stand-in services reset, then launches through host/'s scenes as the program does.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Folder = Directory.CreateTempSubdirectory("casino-test").FullName;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PLAYERIO_UNREACHABLE", null);
            Environment.SetEnvironmentVariable("FB_GRAPH_FILE", null);
            DevServer.Reset();
            FacebookStandIn.Reset();
            BillingStandIn.Reset();
            Engine.PrefsPath = Path.Combine(Folder, "PlayerPrefs.json");
        }

        /// <summary>
        /// Clicks each shown button in turn as a person would, with a virtual second after each.
        /// </summary>
        protected static void Click(params string[] paths)
        {
            foreach (var path in paths)
            {
                Assert.Null(Screen.Click(path));
                Engine.RunFor(1f);
            }
        }

        /// <summary>
        /// What the game logs (Debug prints to standard output) while the action runs.
        /// </summary>
        protected static string Logged(Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PLAYERIO_UNREACHABLE", null);
            Environment.SetEnvironmentVariable("FB_GRAPH_FILE", null);
            Directory.Delete(Folder, true);
        }
    }
}
