// Stand-in for the MoPub ad service (not the service): records each call and shows no ad.
using System.Collections.Generic;
using UnityEngine;

public static class MoPubAds
{
    public static string _interstitialOnSelectionId = "interstitial-on-selection";
    public static string _interstitialOnStartId = "interstitial-on-start";
    /// <summary>Each call as "load", "show" or "destroy" and the ad unit, in order.</summary>
    public static readonly List<string> calls = new List<string>();

    public static void loadAd(string adUnitId) { Record("load " + adUnitId); }
    public static void showAd(string adUnitId) { Record("show " + adUnitId); }
    public static void destroyAd(string adUnitId) { Record("destroy " + adUnitId); }

    private static void Record(string call)
    {
        calls.Add(call);
        Debug.Log("MoPubAds: " + call);
    }
}
