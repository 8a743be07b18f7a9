/*
 * Stands in for real analytics in the editor. Each override runs the empty base method and then
 * logs the same notice, so one log line appears for every tracked call.
 */
using UnityEngine;

namespace UnityLibrary.Social.Analytics
{
    public class EditorAnalyticsPlatform : BaseAnalyticsPlatform
    {
        public EditorAnalyticsPlatform()
        {
        }

        /// <summary>
        /// Because every call logs, the console gets one notice per event or timing call, not just
        /// one at Init.
        /// </summary>
        public override void Init()
        {
            base.Init();
            Debug.Log("Analytics dont work in editor");
        }

        public override void TrackEventData(EventData eventData)
        {
            base.TrackEventData(eventData);
            Debug.Log("Analytics dont work in editor");
        }

        public override void StartTrackTimingData(TimingData timingData)
        {
            base.StartTrackTimingData(timingData);
            Debug.Log("Analytics dont work in editor");
        }

        public override void StopTrackTimingData(TimingData timingData)
        {
            base.StopTrackTimingData(timingData);
            Debug.Log("Analytics dont work in editor");
        }
    }
}
