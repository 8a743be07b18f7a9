namespace UnityLibrary.Social.Kongregate
{
    /// <summary>
    /// The error Kongregate reports.
    /// </summary>
    public sealed class KongregateErrorResult : SocialErrorResult
    {
        public KongregateErrorResult(string message)
            : base(message)
        {
        }
    }
}
