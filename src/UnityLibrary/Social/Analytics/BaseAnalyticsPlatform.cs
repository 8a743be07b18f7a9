/*
 * Gives every IAnalytic member and Init an empty virtual body. Platforms override only the calls
 * they handle, and the rest silently do nothing.
 */
namespace UnityLibrary.Social.Analytics
{
    public abstract class BaseAnalyticsPlatform : IAnalytic
    {
        protected BaseAnalyticsPlatform()
        {
        }

        public virtual void Init()
        {
        }

        public virtual void TrackEventData(EventData eventData)
        {
        }

        public virtual void StartTrackTimingData(TimingData timingData)
        {
        }

        public virtual void StopTrackTimingData(TimingData timingData)
        {
        }
    }
}
