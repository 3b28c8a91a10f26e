// Plain stand-ins for the Unity Ads, AdMob and Google Analytics services, which are not on these
// machines: they show no ad and send nothing, and say on the console what they were asked to do.
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool ready;

        public static bool isSupported => true;

        // Makes one video ad ready.
        public static void Initialize(string gameId, bool testMode) => ready = true;

        public static bool IsReady() => ready;

        public static void Show()
        {
            Console.WriteLine("Unity Ads: video ad shown");
            ready = false;
        }
    }
}

public class AdmobAd
{
    static readonly AdmobAd instance = new();
    bool loaded;

    public static AdmobAd Instance() => instance;

    public void LoadInterstitialAd(bool flag) => loaded = true;

    public void ShowInterstitialAd()
    {
        if (loaded) Console.WriteLine("AdMob: interstitial ad shown");
        loaded = false;
    }
}

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        if (!instance) instance = this;
    }

    public void LogScreen(string title) => Console.WriteLine("Google Analytics: screen " + title);
}
