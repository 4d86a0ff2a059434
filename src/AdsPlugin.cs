/*
 * Wraps the Google Mobile Ads SDK in a singleton component that lasts across scenes. It first sets
 * up the SDK and its mediation networks with the player's consent, then loads, shows, hides and
 * destroys banner, rectangle, interstitial and rewarded ads. Banners and interstitials are kept in
 * static dictionaries keyed by ad unit id, so each unit has at most one live ad object, while
 * rewarded video uses the SDK's single shared instance. Banner and interstitial calls do nothing
 * once the removeAds preference is 1. initiliazePlugin should run first, since it stores the
 * consent every request reads and subscribes the rewarded handlers.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using GoogleMobileAds.Api.Mediation.AdColony;
using GoogleMobileAds.Api.Mediation.Chartboost;
using GoogleMobileAds.Api.Mediation.UnityAds;
using GoogleMobileAds.Api.Mediation.IronSource;
using UnityEngine.UI;
using Facebook.Unity;

public class AdsPlugin : MonoBehaviour
{
    /// <summary>
    /// Holds the one surviving instance; it is set in Awake or, if Awake has not run yet, lazily by
    /// Instance.
    /// </summary>
    private static  AdsPlugin _instance;
 
    /// <summary>
    /// PlayerPrefs key; a stored value of 1 turns off banner and interstitial requests and shows,
    /// and banner hides.
    /// </summary>
    public static string _RemoveAdPrefs = "removeAds";

    #region Private_Dec

    /// <summary>
    /// Maps each ad unit id to its one live ad object; the request methods check these maps so a
    /// unit never gets a second ad, and the destroy methods remove entries so a new one can be
    /// created.
    /// </summary>
    private static Dictionary<string, BannerView> _bannerPluginsDict = new Dictionary<string, BannerView>();
    private static Dictionary<string, InterstitialAd> _interstitialPluginsDict = new Dictionary<string, InterstitialAd>();
    private RewardBasedVideoAd rewardedAd;

    #endregion
    /// <summary>
    /// Invoked from the rewarded close handler, and only when a reward event arrived during that
    /// showing.
    /// </summary>
    public System.Action onCompleteRewardedVideo;

    /// <summary>
    /// Set by the reward event and read when the ad closes; it is cleared before each show and
    /// again after the callback runs, so one reward triggers the callback at most once.
    /// </summary>
    private bool _IsRewardedComplete;
    public static bool bannerShouldHide = false;
    /// <summary>
    /// Unit id of the interstitial last shown, so the close handler knows which unit to request
    /// again.
    /// </summary>
    private string _shownInterstitialId;

    AdsPlugin()
    {
    }

    /// <summary>
    /// The first instance claims the singleton and is kept across scene loads; any later copy
    /// destroys its own GameObject, so reloading a scene that contains this component keeps the
    /// original and its loaded ads.
    /// </summary>
    public void Awake()
    {
        if (_instance == null)
        {
            _instance = this;

            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
        _IsRewardedComplete = false;
    }

    public static AdsPlugin Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches the scene when Instance is read before any Awake has run;
                // FindObjectOfType returns null if no AdsPlugin exists, and then null is returned.
                _instance = (AdsPlugin)FindObjectOfType(typeof(AdsPlugin));

                if (_instance && _instance.gameObject)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    public void initiliazePlugin(bool userConsent)
    {
        AndroidPermissionsUsage.Instance.InitiatePermissionsUsage();
        // Consent is stored before any ad is requested because CreateAdRequest reads it for every
        // request.
        MediationSettings.userConsent = userConsent;
        MobileAds.SetiOSAppPauseOnBackground(true);
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(MediationSettings.applicationId);
        // Rewarded handlers are subscribed here, so requestRewardedVideo and showRewardedVideo do
        // nothing until this method has run.
        initializeRewardedVideo();
        AppLovin.Initialize();
        AppLovin.SetHasUserConsent(userConsent);
        // Every network gets the same consent value; Chartboost takes the negated flag because its
        // call restricts data collection rather than granting consent.
        Chartboost.RestrictDataCollection(!userConsent);
        UnityAds.SetGDPRConsentMetaData(userConsent);
        IronSource.SetConsent(userConsent);
        Debug.Log("initiliazePlugin with consent: " + userConsent);
    }
   

     /// <summary>
     /// Builds the request shared by all ad types. Consent is passed in two opposite forms:
     /// AdColony gets "1" when the player consented, while the npa (non-personalized ads) extra
     /// gets "1" when they did not. For example, userConsent false gives AdColony "0" and npa "1".
     /// </summary>
     private AdRequest CreateAdRequest()
    {
        AdColonyMediationExtras extras = new AdColonyMediationExtras();
        extras.SetGDPRRequired(true);
        extras.SetGDPRConsentString(MediationSettings.userConsent ? "1" : "0");

        return new AdRequest.Builder()
        .AddTestDevice("SIMULATOR")
        .AddTestDevice("0B9BABB4EBCC997C7F8DD5BE25759BA9")
        .AddKeyword("game")
        .AddMediationExtras(extras)
        .AddExtra("npa", MediationSettings.userConsent ? "0" : "1")
        .Build();
    }
    #region Banner

    /// <summary>
    /// Creates the banner without loading it; every banner, whatever its unit, logs through the
    /// same handlers.
    /// </summary>
    private BannerView createBannerAd(string adUnitId,AdSize size,AdPosition position)
    {
        // Create a banner of the given size at the given position.
        BannerView bannerView = new BannerView(adUnitId, size, position);

        // Register for ad events.
        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.OnAdOpening += HandleAdOpened;
        bannerView.OnAdClosed += HandleAdClosed;
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        return bannerView;
    }

    /// <summary>
    /// Does nothing if ads are removed or the unit already has a banner, so repeat calls never
    /// reload or move it; call destroy first to get a fresh banner. The banner is added to the map
    /// straight after LoadAd, before loading finishes.
    /// </summary>
    private void requestBannerAd(string adUnitId, AdSize adSize, AdPosition position)
    {
       
        

        if (PlayerPrefs.GetInt(_RemoveAdPrefs, 0) != 1)
        {
            if (!_bannerPluginsDict.ContainsKey(adUnitId))
            {
                BannerView temp_banner = createBannerAd(adUnitId, adSize, position);
              
                // Load a banner ad.
                temp_banner.LoadAd(CreateAdRequest());

                _bannerPluginsDict.Add(adUnitId, temp_banner);
            }
        }
       
            
    }

    /// <summary>
    /// Requests the main banner with the size and position set in MediationSettings.
    /// </summary>
    public void requestBannerAd()
    {
        requestBannerAd(MediationSettings.bannerAdUnitId, MediationSettings.bannerSize, MediationSettings.bannerPosition);
    }

    /// <summary>
    /// Does nothing for a unit that was never requested.
    /// </summary>
    private void showBannerAd(string adUnitId)
    {
        if (PlayerPrefs.GetInt(_RemoveAdPrefs, 0) != 1)
        {
            if (_bannerPluginsDict.ContainsKey(adUnitId))
            {
                BannerView temp_banner;
                _bannerPluginsDict.TryGetValue(adUnitId, out temp_banner);
                if (temp_banner != null)
                {
                    temp_banner.Show();
                }
            }
        }
    }

    public void showBannerAd()
    {
       
        showBannerAd(MediationSettings.bannerAdUnitId);
        
    }

    /// <summary>
    /// Like showBannerAd, this does nothing when ads are removed or the unit has no banner.
    /// </summary>
    private void hideBannerAd(string adUnitId)
    {
        Debug.Log("hideBanner called");
        if (PlayerPrefs.GetInt(_RemoveAdPrefs, 0) != 1)
        {
            if (_bannerPluginsDict.ContainsKey(adUnitId))
            {
                BannerView temp_banner;
                _bannerPluginsDict.TryGetValue(adUnitId, out temp_banner);
                if (temp_banner != null)
                {
                    temp_banner.Hide();
                }
            }
        }
    }

    public void hideBannerAd()
    {
       
            hideBannerAd(MediationSettings.bannerAdUnitId);
        
    }

    /// <summary>
    /// Unlike show and hide, this ignores the removeAds preference, so a banner can still be torn
    /// down after ads are removed; removing the entry lets a later request build a new banner.
    /// </summary>
    private void destroyBannerAd(string adUnitId)
    {
        if (_bannerPluginsDict.ContainsKey(adUnitId))
        {
            BannerView temp_banner;
            _bannerPluginsDict.TryGetValue(adUnitId, out temp_banner);
            if (temp_banner != null)
            {
                temp_banner.Destroy();
                _bannerPluginsDict.Remove(adUnitId);
                temp_banner = null;
            }
        }
    }

    public void destroyBannerAd()
    {
        destroyBannerAd(MediationSettings.bannerAdUnitId);
    }
    #endregion

    #region RectangleBanner
    /// <summary>
    /// Rectangles share the banner map under their own unit id, at a fixed medium-rectangle size;
    /// the caller's position is ignored if that unit already has an ad.
    /// </summary>
    public void requestRectangleAd(AdPosition position)
    {
        requestBannerAd(MediationSettings.rectangleAdUnitId, AdSize.MediumRectangle, position);
    }

    public void showRectangleAd()
    {
        showBannerAd(MediationSettings.rectangleAdUnitId);
    }

    public void hideRectangleAd()
    {
        hideBannerAd(MediationSettings.rectangleAdUnitId);
    }

    public void destroyRectangleAd()
    {
        destroyBannerAd(MediationSettings.rectangleAdUnitId);
    }
    #endregion

    #region Interstitial
    /// <summary>
    /// All interstitials share one set of handlers; the close handler tells units apart through
    /// _shownInterstitialId.
    /// </summary>
    private InterstitialAd createInterstitialAd(string adUnitId)
    {
        // Create an interstitial.
        InterstitialAd interstitial = new InterstitialAd(adUnitId);
      
        // Register for ad events.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        Debug.Log("createInterstitialAd() with adUnit: " + adUnitId);
        return interstitial;
    }

   

    /// <summary>
    /// An existing ad that is loaded or still loading is kept as it is. Any other existing ad is
    /// destroyed first, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void requestInterstitialAd(string adUnitId)
    {
        if (PlayerPrefs.GetInt(_RemoveAdPrefs, 0) != 1)
        {
            if (_interstitialPluginsDict.ContainsKey(adUnitId))
            {

                InterstitialAd temp_interPlugin;
                _interstitialPluginsDict.TryGetValue(adUnitId, out temp_interPlugin);
                if (temp_interPlugin != null)
                {
                    Debug.Log("requestInterstitialAd(): isLoading " + temp_interPlugin.IsLoading());
                    Debug.Log("requestInterstitialAd(): isLoaded " + temp_interPlugin.IsLoaded());
                    if (temp_interPlugin.IsLoaded() || temp_interPlugin.IsLoading())
                    {
                        return;
                    }
                    destroyInterstitialAd(adUnitId);
                }
            }
            Debug.Log("requestInterstitialAd(): with AdUnit: " + adUnitId);
            InterstitialAd interstitial = createInterstitialAd(adUnitId);
            interstitial.LoadAd(CreateAdRequest());
            _interstitialPluginsDict.Add(adUnitId, interstitial);
        }
        
    }

    /// <summary>
    /// Shows the ad at once if it is loaded, or starts a coroutine that shows it when loading ends.
    /// If it is neither loaded nor loading, nothing happens and no new request is made.
    /// </summary>
    public void showInterstitialAd(string adUnitId)
    {
        if (PlayerPrefs.GetInt(_RemoveAdPrefs, 0) != 1)
        {
            if (_interstitialPluginsDict.ContainsKey(adUnitId))
            {
                InterstitialAd temp_interPlugin;
                _interstitialPluginsDict.TryGetValue(adUnitId, out temp_interPlugin);
                if (temp_interPlugin != null)
                {
                    if (temp_interPlugin.IsLoaded())
                    {
                        // The unit is recorded before Show so the close handler can request it
                        // again.
                        _shownInterstitialId = adUnitId;
                        temp_interPlugin.Show();
                    }
                    else
                    {
                        MonoBehaviour.print("Interstitial video ad is not ready yet");
                        if (temp_interPlugin.IsLoading()){
                            StartCoroutine(waitAdToLoad(temp_interPlugin, adUnitId));
                        }
                    }
                }
            }

        }

    }

    /// <summary>
    /// Polls every 0.1 s until loading ends, then shows the ad only if it loaded; a failed load
    /// just ends the coroutine without showing anything.
    /// </summary>
    IEnumerator waitAdToLoad(InterstitialAd interstitial,string adUnitId)
    {
        while (interstitial.IsLoading())
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (interstitial.IsLoaded())
        {
            _shownInterstitialId = adUnitId;
            interstitial.Show();
        }
        yield return new WaitForSeconds(0.0f);
    }

    public void destroyInterstitialAd(string adUnitId)
    {
        if (_interstitialPluginsDict.ContainsKey(adUnitId))
        {

            InterstitialAd temp_interPlugin;
            _interstitialPluginsDict.TryGetValue(adUnitId, out temp_interPlugin);
            if (temp_interPlugin != null)
            {
                temp_interPlugin.Destroy();
                _interstitialPluginsDict.Remove(adUnitId);
                temp_interPlugin = null;
            }
        }
    }

    #endregion
    #region Rewarded
    
    /// <summary>
    /// Handlers are added with +=, so each call adds another subscription to the shared SDK
    /// instance.
    /// </summary>
    public void initializeRewardedVideo()
    {
        // Get singleton reward based video ad reference.
        rewardedAd = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardedAd.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardedAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardedAd.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardedAd.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardedAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardedAd.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardedAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// Does nothing before initializeRewardedVideo has set rewardedAd, or while an ad is loaded or
    /// loading, so repeated calls do not stack requests.
    /// </summary>
    public void requestRewardedVideo(string adUnitID)
    {
        if (rewardedAd != null)
        {
            Debug.Log("requestRewardedVideo(): isLoading " + rewardedAd.IsLoading());
            Debug.Log("requestRewardedVideo(): isLoaded " + rewardedAd.IsLoaded());
            if (rewardedAd.IsLoaded() || rewardedAd.IsLoading())
            {
                return;
            }
            rewardedAd.LoadAd(CreateAdRequest(), adUnitID);
        }
        
    }

    /// <summary>
    /// Reports the load state of the shared rewarded ad; it depends on initializeRewardedVideo
    /// having set rewardedAd.
    /// </summary>
    public bool rewardedAvailable()
    {
        
       return rewardedAd.IsLoaded();
       
    }

    public void showRewardedVideo()
    {
        if (rewardedAd != null)
        {
            if (rewardedAd.IsLoaded())
            {
               // The flag is reset before showing so a reward left over from an earlier showing
               // cannot fire the callback.
               _IsRewardedComplete = false;
                rewardedAd.Show();
            }
            else
            {
                MonoBehaviour.print("Reward based video ad is not ready yet");
                
            }
        }
    }

    #endregion



    #region AdMobCallbacks

    #region
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion

    #region
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // Requests the same unit again so it is ready next time; requestInterstitialAd replaces
        // the closed ad unless it still reports loaded or loading.
        requestInterstitialAd(_shownInterstitialId);
        MonoBehaviour.print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }
    #endregion

    #region
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // The callback runs here on close, not in the reward event, so the reward is granted after
        // the ad is dismissed; closing without a reward skips it. Either way the next rewarded ad
        // is requested.
        if (_IsRewardedComplete)
        {
            onCompleteRewardedVideo();
            _IsRewardedComplete = false;
        }
        requestRewardedVideo(MediationSettings.rewardedAdUnitId);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        // Only marks the reward; the type and amount are logged and not passed on.
        _IsRewardedComplete = true;  

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion

    #endregion
    /// <summary>
    /// Selects which unit the next call shows: 1 means interOnSelectionAdUnitId, 2 means
    /// interOnGpEndAdUnitId.
    /// </summary>
    int nextInterstitial = 1;
    /// <summary>
    /// Each call shows one unit and preloads the other, so the next call finds it ready. For
    /// example, the first call shows the selection unit and requests the GpEnd unit, and the second
    /// call does the reverse. The turn flips even if nothing was shown.
    /// </summary>
    public void ShowInterstatialAdUpdate()
    {
        if (nextInterstitial == 1)
        {
            nextInterstitial = 2;
            showInterstitialAd(MediationSettings.interOnSelectionAdUnitId);
            requestInterstitialAd(MediationSettings.interOnGpEndAdUnitId);
        }
        else if (nextInterstitial == 2)
        {
            nextInterstitial = 1;
            showInterstitialAd(MediationSettings.interOnGpEndAdUnitId);
            requestInterstitialAd(MediationSettings.interOnSelectionAdUnitId);
        }
    }
}
