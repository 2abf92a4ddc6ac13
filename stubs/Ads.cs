// Stand-ins for the ad SDKs (Google Mobile Ads, Tapdaq, Heyzap): there is no ad network here, so they only
// log what they are asked and raise the SDKs' events as those would.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { Debug.Log("MobileAds initialised"); }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        // No ad network answers here: a load fails with "No fill" unless a test's own call sets this.
        public static bool fill;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (fill) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        // The ad opens, then the viewer closes it.
        public void Show()
        {
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { Debug.Log("AdMob interstitial destroyed"); }
    }
}

namespace Tapdaq
{
    public static class AdManager
    {
        static bool initialised;

        public static void Init() { initialised = true; }
        public static bool IsInitialised() { return initialised; }
        public static void LoadMoreApps() { Debug.Log("Tapdaq loads more apps"); }
        public static void LoadInterstitial(string tag) { Debug.Log("Tapdaq loads interstitial " + tag); }
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;

        // Raised as the SDK does when its config arrives.
        public static void ConfigArrives() { TapdaqConfigLoaded?.Invoke(); }
    }
}

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int flags) { }
    }

    public static class HZInterstitialAd
    {
        public static void Fetch() { Debug.Log("Heyzap fetches an interstitial"); }
    }
}
