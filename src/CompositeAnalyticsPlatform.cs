/*
 * Fans each analytics call out to a fixed set of platforms, in the order they were supplied. The
 * list is copied at construction, so later changes to the source sequence have no effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityLibrary.Social.Analytics;

public class CompositeAnalyticsPlatform : IAnalytic
{
    private readonly List<IAnalytic> platforms = new List<IAnalytic>();

    public CompositeAnalyticsPlatform(IEnumerable<IAnalytic> platforms)
    {
        this.platforms = platforms.ToList();
    }

    /// <summary>
    /// These methods are explicit interface implementations, so callers must hold an IAnalytic
    /// reference. An exception from one platform stops the calls to the platforms after it.
    /// </summary>
    void IAnalytic.TrackEventData(EventData eventData)
    {
        platforms.ForEach(p =>
        {
            p.TrackEventData(eventData);
        });
    }

    void IAnalytic.StartTrackTimingData(TimingData timingData)
    {
        platforms.ForEach(p =>
        {
            p.StartTrackTimingData(timingData);
        });
    }

    void IAnalytic.StopTrackTimingData(TimingData timingData)
    {
        platforms.ForEach(p =>
        {
            p.StopTrackTimingData(timingData);
        });
    }
}
