/*
 * Holds the static ad configuration that AdsPlugin reads: the app id and ad unit ids, the main
 * banner's size and position, and the consent flag.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class MediationSettings
{
    #region MonetizationId
    public static string applicationId = "ca-app-pub-0000000000000000~0000000000";

    public static string bannerAdUnitId = "ca-app-pub-0000000000000000/0000000001";
    public static string rectangleAdUnitId = "ca-app-pub-0000000000000000/0000000002";
    public static string interOnAppExitAdUnitId = string.Empty;
    public static string interOnSelectionAdUnitId = "ca-app-pub-0000000000000000/0000000003";
    public static string interOnGpEndAdUnitId = "ca-app-pub-0000000000000000/0000000004";
    public static string interOnPauseAdUnitId = string.Empty;
    public static string rewardedAdUnitId = "ca-app-pub-0000000000000000/0000000005";
    public static AdPosition bannerPosition = AdPosition.Top;
    public static AdSize bannerSize = AdSize.SmartBanner;
    #endregion

    /// <summary>
    /// Starts false until initiliazePlugin sets it, so any request built before then asks for
    /// non-personalized ads.
    /// </summary>
    public static bool userConsent = false;
}
