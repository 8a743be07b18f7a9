/*
 * Loads the AnalyticsData settings asset from Resources before the shared Init runs. If the asset
 * is missing, it logs an error and uses a blank instance, so `data` is never null afterwards.
 */
using UnityEngine;
using UnityLibrary.Social.Analytics;

public abstract class BaseFlurryAnalyticsPlatform : BaseAnalyticsPlatform
{
    protected AnalyticsData data;

    protected BaseFlurryAnalyticsPlatform()
    {
    }

    public override void Init()
    {
        data = Resources.Load("AnalyticsData") as AnalyticsData;
        if (data == null)
        {
            Debug.LogError("SocialManager: invalid value of AnalyticsData");
            data = ScriptableObject.CreateInstance<AnalyticsData>();
        }

        base.Init();
    }
}
