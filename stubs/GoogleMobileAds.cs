// Stand-in for the Google Mobile Ads SDK and its mediation adapters (an ad service: nothing is fetched
// or shown). Loads finish on the next frame, shown ads close on later frames and are spent; every
// event is raised from the player loop, never inside the caller's call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Only logs the app id and starts nothing, unlike the real MobileAds.Initialize.
        /// </summary>
        public static void Initialize(string appId) => Debug.Log("MobileAds initialized: " + appId);
        public static void SetiOSAppPauseOnBackground(bool pause) { }
    }

    public class MediationExtras
    {
        public Dictionary<string, string> Extras = new Dictionary<string, string>();
    }

    public class AdRequest
    {
        public List<string> TestDevices = new List<string>(), Keywords = new List<string>();
        public Dictionary<string, string> Extras = new Dictionary<string, string>();
        public List<MediationExtras> MediationExtras = new List<MediationExtras>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
            public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
            public Builder AddMediationExtras(MediationExtras extras) { request.MediationExtras.Add(extras); return this; }
            public AdRequest Build() => request;
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(), MediumRectangle = new AdSize();
    }

    public enum AdPosition { Top, Bottom, Center }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    /// <summary>What the three ad formats share: a load that is loading until the next frame.</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public AdRequest LastRequest;
        protected bool loading, loaded;

        protected void Load(AdRequest request)
        {
            LastRequest = request;
            loading = true;
            loaded = false;
            // Every load succeeds on the next frame here, so OnAdFailedToLoad is never raised; the
            // real SDK raises it when no ad can be served.
            Host.Later(() => { loading = false; loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        protected void Raise(string which) =>
            (which == "open" ? OnAdOpening : which == "close" ? OnAdClosed : which == "leave" ? OnAdLeavingApplication : null)?.Invoke(this, EventArgs.Empty);

        public bool IsLoaded() => loaded;
        public bool IsLoading() => loading;
    }

    public class BannerView : Ad
    {
        public bool Visible, Destroyed;
        /// <summary>
        /// The ad unit, size and position are ignored in this stub, and nothing is placed on
        /// screen, unlike a real banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { Load(request); Visible = true; }
        public void Show() => Visible = true;
        public void Hide() => Visible = false;
        public void Destroy() { Visible = false; Destroyed = true; }
    }

    public class InterstitialAd : Ad
    {
        public string AdUnitId;
        public bool Destroyed;
        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Load(request);
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Interstitial shown: " + AdUnitId);
            Host.Later(() => { Raise("open"); Host.Later(() => Raise("close")); });
        }
        public void Destroy() => Destroyed = true;
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public string AdUnitId;
        /// <summary>Whether the viewer watches to the end; a closed-early video rewards nothing.</summary>
        public bool WatchToEnd = true;

        public void LoadAd(AdRequest request, string adUnitId) { AdUnitId = adUnitId; Load(request); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Rewarded video shown: " + AdUnitId);
            Host.Later(() =>
            {
                Raise("open");
                Host.Later(() =>
                {
                    OnAdStarted?.Invoke(this, EventArgs.Empty);
                    Host.Later(() =>
                    {
                        // The reward here is always 1 of type coins, whereas the real SDK reports
                        // the amount and type set for the ad unit.
                        if (WatchToEnd) OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
                        Host.Later(() => Raise("close"));
                    });
                });
            });
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.AdColony
{
    public class AdColonyMediationExtras : MediationExtras
    {
        public void SetGDPRRequired(bool required) => Extras["gdpr_required"] = required ? "1" : "0";
        public void SetGDPRConsentString(string consentString) => Extras["gdpr_consent_string"] = consentString;
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public static class AppLovin
    {
        public static bool Initialized, HasUserConsent;
        public static void Initialize() => Initialized = true;
        public static void SetHasUserConsent(bool hasUserConsent) => HasUserConsent = hasUserConsent;
    }
}

namespace GoogleMobileAds.Api.Mediation.Chartboost
{
    public static class Chartboost
    {
        public static bool DataCollectionRestricted;
        public static void RestrictDataCollection(bool shouldRestrict) => DataCollectionRestricted = shouldRestrict;
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
        public static bool GDPRConsent;
        public static void SetGDPRConsentMetaData(bool consent) => GDPRConsent = consent;
    }
}

namespace GoogleMobileAds.Api.Mediation.IronSource
{
    public static class IronSource
    {
        public static bool Consent;
        public static void SetConsent(bool consent) => Consent = consent;
    }
}
