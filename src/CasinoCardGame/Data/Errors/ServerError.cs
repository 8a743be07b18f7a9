namespace CasinoCardGame.Data.Errors
{
    /// <summary>
    /// An error reported by the game server client; Message is the error text.
    /// </summary>
    public sealed class ServerError
    {
        public ServerError(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
