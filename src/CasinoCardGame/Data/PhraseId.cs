/*
 * Identifies each localizable UI phrase, from menu and shop buttons to move buttons, round summary
 * text, connection messages and game-over results.
 */
namespace CasinoCardGame.Data
{
    public enum PhraseId
    {
        None,

        /// <summary>
        /// Numbering restarts at 2, so no member has value 1. Each later member counts up by one,
        /// making AIModeButton 3 and ShopButton 5, and inserting a member shifts the value of every
        /// member after it.
        /// </summary>
        PracticeModeButton = 2,
        AIModeButton,
        MultiplayerModeButton,
        ShopButton,
        PointsText,
        YesPleaseButton,
        NoThanksButton,
        BackButton,

        ShopItemDescription,
        ShopItemPrice,

        TeamNameText,

        TrailButton,
        CaptureButton,
        ConstructButton,
        DuplicateButton,
        MainMenuButton,

        TurnChangingMessage,

        RoundOverHeader,
        TypeText,
        ChecksText,
        TotalText,
        NewRoundButton,

        InsufficientfundsMessage,
        AccountMergingMessage,

        FacebookButton,
        GuestButton,
        LoadingMessage,
        WaitingMessage,
        BadConnectionMessage,

        GameOverByDisconnect,
        GameOverByPoints,
        GameOverByFullHouseClean,

        VictoryMessage,
        DefeatMessage,
    }
}
