// Stand-ins for the AdBuddiz interstitial, Giftiz reward and Unity Ads plug-ins: no ad is shown;
// each call prints what was asked.
using System;

public static class AdBuddizBinding
{
    public static void SetAndroidPublisherKey(string key) { Console.WriteLine("AdBuddiz: Android publisher key " + key); }
    public static void SetIOSPublisherKey(string key) { Console.WriteLine("AdBuddiz: iOS publisher key " + key); }
    public static void CacheAds() { Console.WriteLine("AdBuddiz: cache ads"); }
    public static void ShowAd() { Console.WriteLine("AdBuddiz: show ad"); }
}

public static class GiftizBinding
{
    public enum GiftizButtonState { NONE, UPDATE, MORE_GAMES, REVIEW }

    /// <summary>NONE unless something sets it: the service never reports a gift here.</summary>
    public static GiftizButtonState giftizButtonState;

    public static void missionComplete() { Console.WriteLine("Giftiz: mission complete"); }
    public static void buttonClicked() { Console.WriteLine("Giftiz: button clicked"); }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string appId, bool testMode) { Console.WriteLine("Unity Ads: initialize " + appId); }
    }
}
