/*
 * Analytics sink that tracks event data and starts or stops timing data.
 */
namespace UnityLibrary.Social.Analytics
{
	public interface IAnalytic
	{
		void TrackEventData(EventData eventData);

		void StartTrackTimingData(TimingData timingData);

		void StopTrackTimingData(TimingData timingData);
	}
}
