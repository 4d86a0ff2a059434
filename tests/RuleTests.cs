/*
 * Exercises the game's rules through the shared Game test host: each test builds a Game,
 * optionally seeding PlayerPrefs or skipping the tutorial, then drives it with clicks, taps,
 * swipes and simulated waits. Assertions read component state, UI text and the host log, and one
 * test reads private ad dictionaries through reflection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules, branches and error paths that play rests on.</summary>
public class RuleTests
{
    [Fact]
    public void BuyingNeedsCashCoveringThePriceAndAnUnownedCar()
    {
        // Seeding 100 cash makes the price trace exact: buying the second car takes cash from 100
        // to 0, so the third car can't be afforded.
        using var game = new Game(prefs: () => PlayerPrefs.SetInt("cash", 100));
        vehicleSelection garage = Get<vehicleSelection>();
        // The garage starts on a car that is already owned, so this Buy is refused without
        // touching cash.
        Click("Buy");
        Assert.True(Logged("Vehicle is already purchased."));
        Click("Shop");
        Click("Next");
        Click("Buy");
        Assert.Equal(0, PlayerPrefs.GetInt("cash"));
        Assert.True(garage.vehicles[1].purchased);
        Click("Next");
        // Clearing the log ensures the message checked next comes from this click alone.
        Host.Log.Clear();
        Click("Buy");
        Assert.True(Logged("Not Enough Cash."));
        Assert.False(garage.vehicles[2].purchased);
        // The failed purchase leaves the selection on the car bought last.
        Assert.Equal(1, garage.lastSelected);
    }

    [Fact]
    public void ATiedScoreKeepsTheBestAndNoScoreCountsAfterTheEnd()
    {
        using var game = new Game(prefs: () => PlayerPrefs.SetFloat("best", 3));
        scoresController scores = Get<scoresController>();
        Click("Play");
        scores.currentKM = 3;
        // A current score of 3 ties the seeded best of 3, so the best text stays at 3 and the
        // confetti does not play.
        Get<gameManager>().startGame(false);
        Assert.Equal("Best Score 3", Text("New Best Text"));
        Assert.False(scores.confettiParticleSystem.isPlaying);
        // After the game has ended, increaseScore leaves the score at 3.
        scores.increaseScore();
        Assert.Equal(3, scores.currentKM);
    }

    [Fact]
    public void TheTutorialReleasesAndSwipesOnlyAtTheirSteps()
    {
        using var game = new Game(tutorialDone: false);
        Click("Play");
        Wait(0.6f);
        Assert.Equal(1, Count("Car(Clone)"));
        // This swipe comes before the tutorial's swipe step, so the trail stays hidden.
        Player.Swipe("Car");
        Assert.False(Find("Car").GetComponent<CarMovement>().Trail.activeSelf);
        Wait(1.2f);
        Player.Tap("Car");
        CarMovement car = Find("Car").GetComponent<CarMovement>();
        Player.Tap("Car");
        Assert.True(car.halt);
        // After eight simulated seconds the car is still halted and its timer text reads "!!".
        Wait(8);
        Assert.True(car.halt);
        Assert.Equal("!!", car.timerText.text);
    }

    [Fact]
    public void RemovedAdsBlockEveryAdCall()
    {
        // With the remove-ads pref set, requests must leave the private ad dictionaries read below
        // without these entries.
        using var game = new Game(prefs: () => PlayerPrefs.SetInt(AdsPlugin._RemoveAdPrefs, 1));
        AdsPlugin ads = AdsPlugin.Instance;
        ads.destroyBannerAd();
        ads.requestBannerAd();
        ads.requestInterstitialAd("removed-ads-unit");
        var banners = (Dictionary<string, BannerView>)typeof(AdsPlugin).GetField("_bannerPluginsDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var inters = (Dictionary<string, InterstitialAd>)typeof(AdsPlugin).GetField("_interstitialPluginsDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.False(banners.ContainsKey(MediationSettings.bannerAdUnitId));
        Assert.False(inters.ContainsKey("removed-ads-unit"));
        Click("Play");
        Click("Exit");
        Wait(0.5f);
        // Leaving a game would otherwise be a point where an interstitial could be logged.
        Assert.False(Logged("Interstitial shown"));
    }

    [Fact]
    public void AnInterstitialStillLoadingIsShownOnceLoaded()
    {
        using var game = new Game();
        AdsPlugin ads = AdsPlugin.Instance;
        // Destroying first makes the request start a fresh load, so the show call lands while the
        // ad is still loading.
        ads.destroyInterstitialAd("loading-unit");
        ads.requestInterstitialAd("loading-unit");
        ads.showInterstitialAd("loading-unit");
        Assert.False(Logged("Interstitial shown: loading-unit"));
        Wait(0.2f);
        Assert.True(Logged("Interstitial shown: loading-unit"));
    }

    [Fact]
    public void AFailedUploadPassesNothingOn()
    {
        using var game = new Game();
        imgurUploader uploader = Get<imgurUploader>();
        int links = 0;
        // The handler counts every link passed on, and neither the missing file nor the failed
        // request may pass one.
        uploader.OnImgUploaded += link => { links++; return link; };
        uploader.UploadImageFromFile(Path.Combine(game.Dir, "missing.png"));
        Assert.True(Logged("Image not found"));
        Wait(3.1f);
        // Replacing "upload" in the URL makes the request fail with NotFound; network: true lets
        // WaitFor wait up to 20 for the real response.
        uploader.uploadUrl = uploader.uploadUrl.Replace("upload", "nowhere");
        uploader.UploadImageFromFile(Path.Combine(game.Dir, "Main.png"));
        Assert.True(WaitFor(() => Logged("Image upload failed: NotFound"), 20, network: true));
        Assert.Equal(0, links);
    }

    [Fact]
    public void NothingSpawnsBeforePlayOrAfterTheEnd()
    {
        using var game = new Game();
        Wait(2);
        Assert.Equal(0, Count("Car(Clone)") + Count("Train(Clone)"));
        Click("Play");
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        Wait(1);
        // This snapshot of cars is taken a second after game over; three seconds later every live
        // car must be in it, so none spawned.
        var before = Host.Live().Where(g => g.name == "Car(Clone)").ToList();
        Wait(3);
        Assert.All(Host.Live().Where(g => g.name == "Car(Clone)"), car => Assert.Contains(car, before));
    }
}
