namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// Immutable arguments for a Facebook feed post, fixed by the constructor; unset ones stay empty.
    /// </summary>
    public sealed class FacebookShareData
    {
        public readonly string ToId;

        public readonly string Link;

        public readonly string LinkName;

        public readonly string LinkCaption;

        public readonly string LinkDescription;

        public readonly string Picture;

        public FacebookShareData(string link, string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string toId = "")
        {
            Link = link;
            LinkName = linkName;
            LinkCaption = linkCaption;
            LinkDescription = linkDescription;
            Picture = picture;
            ToId = toId;
        }
    }
}
