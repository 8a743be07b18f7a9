/*
 * Runs the main menu's own actions after the constructor has launched to the menu. Adding points
 * writes to the server, and the label shows the value read back. The language buttons relabel the
 * menu and the game scene and stay in force after Escape returns to the menu. Escape in the menu
 * requests a quit and leaves the lobby. The nickname dialog saves and sends a name, and
 * SentNicknames collects the names sent to the lobby.
 */
using System.Linq;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Profiles;
using Host;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The main menu's own jobs: add points, language, Escape and nickname.
    /// </summary>
    public sealed class MainMenuTests : GameTest
    {
        public MainMenuTests()
        {
            // Every test starts from the shown menu, with the guest signed in and the lobby
            // joined.
            Assert.True(Launcher.Launch());
        }

        private static string[] SentNicknames()
        {
            // The first value of each RefreshUserData message sent to the lobby, in the order
            // sent.
            return DevServer.Sent.Where(s => s.RoomId == "Lobby" && s.Message.Type == "RefreshUserData").Select(s => s.Message.GetString(0)).ToArray();
        }

        [Fact]
        public void AddPointsShowsTheBalanceReadBackFromTheServer()
        {
            var account = Container.Get<IPlayerProfile>().Id;
            DevServer.SetInt("PlayerObjects", account, "Points", 50);

            Click("Canvas/MainMenu/AddPointsButton");

            // 50 plus the 100 the button adds gives 150 on the server, and the label shows that
            // stored value.
            Assert.Equal(150, DevServer.GetInt("PlayerObjects", account, "Points"));
            Assert.Equal("Points: 150", Screen.TextOf("Canvas/Points"));
        }

        [Fact]
        public void LanguageRelabelsTheMenuAndHoldsInTheGame()
        {
            Click("Canvas/MainMenu/SpanishButton");
            Assert.Equal("Práctica", Screen.TextOf("Canvas/MainMenu/PracticeButton/Text"));
            Assert.Equal("Tienda", Screen.TextOf("Canvas/MainMenu/ShopButton/Text"));
            Assert.Equal("Puntos: 0", Screen.TextOf("Canvas/Points"));

            Click("Canvas/MainMenu/PracticeButton");
            // Practice loads level 2, and the game's menu button there is in Spanish too.
            Assert.Equal(2, Application.loadedLevel);
            Assert.Equal("Menú principal", Screen.TextOf("Canvas/MainMenuButton/Text"));

            Engine.PressKey(KeyCode.Escape);
            // Escape returns to the menu, and the language picked earlier still holds.
            Assert.True(Engine.RunUntil(Launcher.MenuShown));
            Assert.Equal("Práctica", Screen.TextOf("Canvas/MainMenu/PracticeButton/Text"));

            Click("Canvas/MainMenu/EnglishButton");
            Assert.Equal("Practice", Screen.TextOf("Canvas/MainMenu/PracticeButton/Text"));
            Assert.Equal("Points: 0", Screen.TextOf("Canvas/Points"));
        }

        [Fact]
        public void EscapeLeavesTheGameAndQuitsFromTheMenuDisconnecting()
        {
            Click("Canvas/MainMenu/PracticeButton");
            Assert.Equal(2, Application.loadedLevel);

            Engine.PressKey(KeyCode.Escape);
            Assert.True(Engine.RunUntil(Launcher.MenuShown));
            // Escape in the game only goes back to the menu; it does not quit, and the lobby is
            // joined again.
            Assert.False(Engine.QuitRequested);
            Assert.NotNull(DevServer.FindRoom("Lobby"));

            Engine.PressKey(KeyCode.Escape);
            // One frame is enough for the second Escape to request the quit and leave the lobby.
            Engine.Frame();
            Assert.True(Engine.QuitRequested);
            Assert.Null(DevServer.FindRoom("Lobby"));
        }

        [Fact]
        public void NicknameIsSavedAndSentAndAnEmptyFieldKeepsIt()
        {
            Click("Canvas/MainMenu/NicknameButton");
            Assert.True(Screen.Shown("Canvas/Login"));
            // With no saved nickname the placeholder reads Guest; once a name is saved, the
            // placeholder shows it.
            Assert.Equal("Guest", Screen.TextOf("Canvas/Login/NameInput/Placeholder"));
            Assert.Null(Screen.Type("Canvas/Login/NameInput", "Ann"));
            Click("Canvas/Login/OKButton");
            Assert.False(Screen.Shown("Canvas/Login"));
            Assert.Equal("Ann", PlayerPrefs.GetString(LoginController.NICK_KEY));
            Assert.Equal(new[] { "Ann" }, SentNicknames());

            Click("Canvas/MainMenu/NicknameButton");
            Assert.Equal("Ann", Screen.TextOf("Canvas/Login/NameInput/Placeholder"));
            // An empty field keeps the saved name. Distinct allows Ann to be sent again, but no
            // other name may be sent.
            Assert.Null(Screen.Type("Canvas/Login/NameInput", ""));
            Click("Canvas/Login/OKButton");
            Assert.False(Screen.Shown("Canvas/Login"));
            Assert.Equal("Ann", PlayerPrefs.GetString(LoginController.NICK_KEY));
            Assert.Equal(new[] { "Ann" }, SentNicknames().Distinct());
        }
    }
}
