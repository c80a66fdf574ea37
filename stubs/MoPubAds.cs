// Stand-in for the ad network plug-in (MoPub): prints the interstitial request to the game's log;
// no ad is shown.
using UnityEngine;

public static class MoPubAds {
    public const string _interstitialOnExit = "interstitial-exit";
    public const string _interstitialOnGpEndId = "interstitial-gameplay-end";
    public const string _interstitialOnSelectionId = "interstitial-selection";

    public static void showAd(string adUnitId) {
        Debug.Log("ad request: " + adUnitId);
    }
}
