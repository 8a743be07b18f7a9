namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// What a Facebook dialog answered (IFacebookPlatform.Share); Share is not available here, so it holds nothing.
    /// </summary>
    public sealed class FacebookRequestData
    {
    }
}
