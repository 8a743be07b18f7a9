/*
 * Payload that names a timing span for the start and stop tracking calls.
 */
namespace UnityLibrary.Social.Analytics
{
    public class TimingData
    {
        public string Category;

        public string Name;

        public string Label;
    }
}
