// Stand-in for Unity's WWW: file:// and http(s) fetches that complete on the next frame, written for this project's scripts.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Fetches url at once (file:// through File, http(s) through HttpClient) and reports it done
    /// at the start of the next frame.
    /// </summary>
    public sealed class WWW
    {
        private static readonly HttpClient client = new HttpClient();

        public WWW(string url)
        {
            byte[] data = new byte[0];
            string failure = null;
            try
            {
                data = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)
                    ? File.ReadAllBytes(new Uri(url).LocalPath)
                    : client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            Engine.Post(() =>
            {
                bytes = data;
                error = failure;
                isDone = true;
            });
        }

        public bool isDone { get; private set; }

        public byte[] bytes { get; private set; }

        /// <summary>Null, or why the fetch failed.</summary>
        public string error { get; private set; }

        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);

        /// <summary>A new texture from the bytes; 8x8 when they are no PNG.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
    }
}
