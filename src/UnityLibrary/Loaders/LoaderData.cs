namespace UnityLibrary.Loaders
{
    /// <summary>
    /// What a loader got from a URL.
    /// </summary>
    public sealed class LoaderData
    {
        public readonly string Url;

        public readonly string Text;

        public readonly byte[] Bytes;

        public LoaderData(string url, string text, byte[] bytes)
        {
            Url = url;
            Text = text;
            Bytes = bytes;
        }
    }
}
