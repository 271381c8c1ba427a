// Stand-in for the ad service: it shows no ad and grants no reward, and says so.
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    public void HideBanner()
    {
        Debug.Log("Ads: no banner to hide (ad service stand-in)");
    }

    public void ShowUnityAds()
    {
        Debug.Log("Ads: no ad shown and no coins granted (ad service stand-in)");
    }
}
