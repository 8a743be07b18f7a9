/*
 * Plain payload describing one tracked event for IAnalytic.TrackEventData.
 */
namespace UnityLibrary.Social.Analytics
{
    public class EventData
    {
        public string Category;

        public string Action;

        public string Label;

        public long Value;
    }
}
