// Stand-in for Google Mobile Ads' GoogleMobileAds.Api banner types (ad stand-in: banners keep their state; nothing is drawn).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdSize
    {
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        /// <summary>Full screen width; the height follows the device.</summary>
        public static readonly AdSize SmartBanner = new AdSize(0, 0);

        readonly int width;
        readonly int height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AdRequest
    {
        readonly List<string> testDevices;

        AdRequest(List<string> testDevices)
        {
            this.testDevices = testDevices;
        }

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(testDevices));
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

        /// <summary>Stand-in only: the ad unit, and the banner's loaded / shown / destroyed state.</summary>
        public string StandInAdUnitId { get; private set; }
        public bool StandInLoaded { get; private set; }
        public bool StandInShown { get; private set; }
        public bool StandInDestroyed { get; private set; }

        readonly AdSize size;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            StandInAdUnitId = adUnitId;
            size = adSize;
            this.position = position;
            StandInBanners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (StandInDestroyed)
                return;
            StandInLoaded = true;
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
