using System.Collections;
using System.Linq;
using System.Reflection;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Server;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Loaders;
using UnityLibrary.Services;
using UnityLibrary.Social;
using UnityLibrary.View;

namespace Host
{
    /// <summary>
    /// Starts the game as the device would: a fresh launch, scene 0 loaded, frames run.
    /// </summary>
    public static class Launcher
    {
        /// <summary>
        /// A fresh launch: the game's process-wide state cleared, the engine reset (PlayerPrefs
        /// reloaded from Engine.PrefsPath), the scenes registered and Init loaded; then frames
        /// run until the main menu is shown (at most maxSeconds of virtual time). Returns whether
        /// it was shown.
        /// </summary>
        public static bool Launch(float maxSeconds = 30f)
        {
            ClearGameState();
            Engine.Reset();
            Scenes.Register();
            Application.LoadLevel(0);
            Engine.Frame();
            return Engine.RunUntil(MenuShown, maxSeconds);
        }

        /// <summary>
        /// Whether the MainMenu scene is loaded and its menu shown.
        /// </summary>
        public static bool MenuShown()
        {
            return Application.loadedLevel == 1 && Screen.Shown("Canvas/MainMenu");
        }

        /// <summary>
        /// Unity starts every launch in a fresh process; tests share one process, so the statics
        /// the game keeps across scenes are cleared here by reflection (they have no reset of
        /// their own): Container's registry, the Singletone instances, LoadersFactory's instance
        /// and GameController's friends list. The last launch's server connections close, as
        /// they would with its process.
        /// </summary>
        private static void ClearGameState()
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            ((IDictionary)typeof(Container).GetField("services", statics).GetValue(null)).Clear();
            foreach (var type in new[] { typeof(ServerPlatform), typeof(SocialManager), typeof(Displayer) })
            {
                var instance = typeof(Singletone<>).MakeGenericType(type).GetFields(statics).Single(f => f.FieldType == type);
                (instance.GetValue(null) as ServerPlatform)?.Disconnect();
                instance.SetValue(null, null);
            }
            typeof(LoadersFactory).GetField("instance", statics).SetValue(null, null);
            GameController.invitableFriends.Clear();
        }
    }
}
