namespace CasinoCardGame.Data.Tables
{
    using System.Collections.Generic;

using UnityEngine;

    using Records;
    using ValviLix.UnityDatabase.Tables;

/// <summary>
    /// Implements table with game settings.
    /// </summary>
    public sealed class GameSettingsTable : BaseTable<GameSettingsRecord>
    {
        #region Constants

        /// <summary>
        /// Name of the game scene.
        /// </summary>
        public const string GAME_SCENE = "Game";

        /// <summary>
        /// Name of the main menu scene.
        /// </summary>
        public const string MAIN_MENU_SCENE = "MainMenu";

        /// <summary>
        /// Points, which adds to the score for cards count.
        /// </summary>
        public const int SCORE_FOR_CARDS = 2;

        /// <summary>
        /// Minimal value of the cards count to gain score.
        /// </summary>
        public const int MIN_CARDS_COUNT = 27;

        /// <summary>
        /// Points, which adds to the score for spade.
        /// </summary>
        public const int SCORE_FOR_SPADE = 2;

        /// <summary>
        /// Minimal value of the spades count to gain score.
        /// </summary>
        public const int MIN_SPADES_COUNT = 7;

        /// <summary>
        /// Points, which adds to the score for ten of diamonds.
        /// </summary>
        public const int SCORE_FOR_TEN_OF_DIAMONDS = 2;

        /// <summary>
        /// Points, which adds to the score for two of spades.
        /// </summary>
        public const int SCORE_FOR_TWO_OF_SPADES = 1;

        /// <summary>
        /// Points, which adds to the score for ace.
        /// </summary>
        public const int SCORE_FOR_ACE = 1;

        /// <summary>
        /// Time for one step.
        /// </summary>
        public const float STEP_TIME = 30f;

        /// <summary>
        /// Score to win game.
        /// </summary>
        public const int SCORE_TO_WIN = 21;

        #endregion

        /// <summary>
        /// Collection with cards with points.
        /// </summary>
        public static readonly List<CardParameters> CardsWithPoints = 
            new List<CardParameters>
            {
                new CardParameters(CardRank.Ace, CardSuit.Diamonds),
                new CardParameters(CardRank.Ace, CardSuit.Hearts),
                new CardParameters(CardRank.Ace, CardSuit.Clubs),
                new CardParameters(CardRank.Ace, CardSuit.Spades),
                new CardParameters(CardRank.Two, CardSuit.Spades),
                new CardParameters(CardRank.Ten, CardSuit.Diamonds)
            };

        /// <summary>
        /// Indicates usage of the facebook authentification.
        /// </summary>
        [SerializeField]
        private bool forceFacebookLogin;

        /// <summary>
        /// Indicates state of the facebook usage.
        /// </summary>
        [SerializeField]
        private bool facebookEnable = true;

        /// <summary>
        /// Gets state of the facebook usage.
        /// </summary>
        public bool FacebookEnable
        {
            // Lets scenes check whether Facebook features should be shown at all; defaults to
            // true.
            get 
            { 
                return facebookEnable; 
            }
        }

        /// <summary>
        /// Gets permission for force facebook login.
        /// </summary>
        public bool ForceFacebookLogin
        {
            // When true, the menu may require a Facebook login instead of offering a guest mode.
            get
            {
                return forceFacebookLogin;
            }
        }
    }
}
