namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// What a Facebook dialog answered: the id it created (a post or request id) and the raw answer.
    /// </summary>
    public sealed class FacebookRequestData
    {
        public readonly string Id;

        public readonly string RawResult;

        public FacebookRequestData(string id, string rawResult)
        {
            Id = id;
            RawResult = rawResult;
        }
    }
}
