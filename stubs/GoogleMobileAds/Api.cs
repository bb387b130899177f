// Stand-in for Google Mobile Ads' GoogleMobileAds.Api banner types (ad stand-in: banners keep their state; nothing is drawn).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom,
    }

    public class AdSize
    {
        public static readonly AdSize MediumRectangle = new AdSize();
        /// <summary>Full screen width; the height follows the device.</summary>
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    /// <summary>
    /// LoadAd loads and shows the banner (raising OnAdLoaded); Show / Hide switch it; Destroy ends it.
    /// </summary>
    public class BannerView
    {
        /// <summary>Stand-in only: every banner made since the world was reset.</summary>
        public static readonly List<BannerView> StandInBanners = new List<BannerView>();

        static BannerView()
        {
            UnityEngine.Engine.Resetting += () => StandInBanners.Clear();
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>Stand-in only: the ad unit, and the banner's shown / destroyed state.</summary>
        public string StandInAdUnitId { get; private set; }
        public bool StandInShown { get; private set; }
        public bool StandInDestroyed { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            StandInAdUnitId = adUnitId;
            StandInBanners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (StandInDestroyed)
                return;
            StandInShown = true;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!StandInDestroyed)
                StandInShown = true;
        }

        public void Hide()
        {
            StandInShown = false;
        }

        public void Destroy()
        {
            StandInDestroyed = true;
            StandInShown = false;
        }
    }
}
