// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): an ad loads when asked, shows when told, and a
// rewarded view pauses the app, ends watched and brings the app back. Every show goes to EngineHost.Log;
// a banner keeps whether it is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>Stand-in only: switches a test sets for the AdMob network.</summary>
    public static class AdMobStandIn
    {
        /// <summary>The network gives no ad.</summary>
        public static bool NoFill;

        internal static void Reset()
        {
            NoFill = false;
            RewardBasedVideoAd.Instance.loaded = false;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => loaded = !AdMobStandIn.NoFill;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            EngineHost.Write("ad shown: AdMob interstitial " + adUnitId);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        internal bool loaded;
        string adUnitId;

        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = !AdMobStandIn.NoFill;
            // A failure is reported a moment later, as the network would.
            if (!loaded) EngineHost.After(0.5f, () => OnAdFailedToLoad?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            EngineHost.Write("ad shown: AdMob rewarded " + adUnitId);
            // The full-screen ad covers the app, as on a device, until it closes.
            EngineHost.ApplicationPause(true);
            OnAdRewarded?.Invoke(this, new Reward());
            EngineHost.ApplicationPause(false);
        }
    }

    public class BannerView
    {
        /// <summary>Stand-in only: whether the banner is on screen.</summary>
        public bool shown { get; private set; }
        public bool destroyed { get; private set; }
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) => shown = !AdMobStandIn.NoFill && !destroyed;
        public void Show() => shown = !destroyed;
        public void Hide() => shown = false;
        public void Destroy() => destroyed = true;
    }
}
