// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api) with an ad network that never
// has an ad: banners stay empty, and a rewarded video load fails with "No fill".
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize() { }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; internal set; }
        public double Amount { get; internal set; }
    }

    /// <summary>A banner place on the screen. No ad ever fills it, so it shows nothing.</summary>
    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { }

        public void Show() { }

        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        private RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>The network has no ad to give: the load fails at once.</summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return false; }

        /// <summary>Nothing is loaded, so there is nothing to show.</summary>
        public void Show() { }
    }
}
