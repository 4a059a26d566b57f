// Stand-in for the ad SDK's binding: a plain stand-in for an ad service. Keys and caching are kept;
// ShowAd prints that an ad was shown.
using UnityEngine;

public static class AdBuddizBinding
{
    static string androidKey, iosKey;
    static bool cached;
    public static void SetAndroidPublisherKey(string key) => androidKey = key;
    public static void SetIOSPublisherKey(string key) => iosKey = key;
    public static void CacheAds() => cached = androidKey != null || iosKey != null;
    public static void ShowAd() => Engine.Print(cached ? "ad shown" : "ad not cached");
}
