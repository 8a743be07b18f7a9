namespace UnityLibrary.Social
{
    /// <summary>
    /// The error a social platform reports; Message is its text.
    /// </summary>
    public class SocialErrorResult
    {
        public SocialErrorResult(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
