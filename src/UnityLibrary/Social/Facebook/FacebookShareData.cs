namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// The arguments of a Facebook feed post (IFacebookPlatform.Share); Share is not available here, so it holds nothing.
    /// </summary>
    public sealed class FacebookShareData
    {
    }
}
