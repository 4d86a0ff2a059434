/*
 * Drives the game end to end through the Game harness. Each test launches over a temporary save
 * folder and acts through Player clicks, taps and swipes while Host advances time. It then checks
 * live objects, PlayerPrefs, the Host log, opened URLs and the ad plugin's private banner map.
 * Some plugin flags are process-wide, so tests that change one restore it in a finally block, and
 * the harness runs tests one at a time. To check what survives a restart, a test leaves its first
 * Game undisposed and starts a second on the same folder; the second Game's Dispose deletes the
 * shared folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using Hellmade.Sound;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>One test for each thing a player does, started as the player starts it.</summary>
public class JobTests
{
    /// <summary>
    /// Reads AdsPlugin's private static map from ad unit id to BannerView by reflection; GetValue
    /// takes null because the field is static. A renamed field makes GetField return null, so every
    /// test calling this fails with a NullReferenceException.
    /// </summary>
    static Dictionary<string, BannerView> Banners() =>
        (Dictionary<string, BannerView>)typeof(AdsPlugin).GetField("_bannerPluginsDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    static CarMovement Car() => Find("Car").GetComponent<CarMovement>();

    /// <summary>
    /// Accepting consent must give the banner request npa "0" and an AdColony consent string "1";
    /// declining gives "1" and "0".
    /// </summary>
    [Theory]
    [InlineData(true, "0", "1")]
    [InlineData(false, "1", "0")]
    public void BootAsksConsentAndLoadsTheGame(bool consent, string npa, string adColony)
    {
        using var game = new Game(consent: consent);
        Assert.NotNull(Get<gameManager>());
        // Exactly one live object may carry AdsPlugin once the boot scene has handed over to the
        // game scene.
        Assert.Single(Host.Live(), g => g.GetComponent<AdsPlugin>() != null);
        Assert.Equal(consent, AppLovin.HasUserConsent);
        // Destroying and requesting again makes LastRequest one built now, after the consent
        // answer; MediationExtras[0] is read as the AdColony entry, so a change in the order
        // extras are added breaks this check.
        AdsPlugin.Instance.destroyBannerAd();
        AdsPlugin.Instance.requestBannerAd();
        AdRequest request = Banners()[MediationSettings.bannerAdUnitId].LastRequest;
        Assert.Equal(npa, request.Extras["npa"]);
        Assert.Equal(adColony, request.MediationExtras[0].Extras["gdpr_consent_string"]);
    }

    [Fact]
    public void PlayStartsTrafficOnBothLanes()
    {
        using var game = new Game();
        Click("Play");
        Assert.True(Get<gameManager>().gameStarted);
        Assert.Equal("0 Current", Text("Current Text"));
        // A second of play lets both lanes send a car; the speed check shows each was set moving,
        // not only placed.
        Wait(1);
        var cars = Host.Live().Where(g => g.name == "Car(Clone)").ToList();
        Assert.Equal(2, cars.Count);
        Assert.All(cars, c => Assert.True(c.GetComponent<Rigidbody>().velocity.magnitude > 1));
    }

    [Fact]
    public void ACarReachingItsLaneEndScoresAndTheNextIsSent()
    {
        using var game = new Game();
        Click("Play");
        Wait(0.6f);
        CarMovement first = Find("Lane A Spawner").GetComponent<ObjectSpawn>().spawnedVehicle;
        // !first uses UnityEngine.Object's bool conversion, which turns false once the car is
        // destroyed at its lane end; WaitFor allows up to 40 seconds of frames.
        Assert.True(WaitFor(() => !first));
        Assert.Equal("1 Score", Text("Current Text"));
        // After the score, 0.6 seconds is enough for lane A's spawner to hold a different car.
        Wait(0.6f);
        Assert.NotSame(first, Find("Lane A Spawner").GetComponent<ObjectSpawn>().spawnedVehicle);
    }

    [Fact]
    public void ATappedCarHaltsThenCountsDownAndRestarts()
    {
        using var game = new Game();
        Click("Play");
        Wait(1);
        CarMovement car = Car();
        Player.Tap("Car");
        Assert.True(car.halt);
        Assert.Equal("!!", car.timerText.text);
        // 5.5 seconds passes the point where the fill bar starts draining. Each later WaitFor
        // bounds one stage from there: the bar drops below 0.4 within 6 seconds, the headlights go
        // off within one more, and the car moves again within 4, with the timer text back to
        // "...".
        Wait(5.5f);
        Assert.True(car.fillbar.fillAmount < 1);
        Assert.True(WaitFor(() => car.fillbar.fillAmount < 0.4f, 6));
        Assert.True(WaitFor(() => !car.HeadLights[0].enabled, 1));
        Assert.True(WaitFor(() => !car.halt, 4));
        Assert.Equal("...", car.timerText.text);
    }

    [Fact]
    public void TappingAStoppedCarReleasesItWithOneCash()
    {
        using var game = new Game();
        Click("Play");
        Wait(1);
        CarMovement car = Car();
        Player.Tap("Car");
        // The second tap on a halted car releases it at speed 45 or more and throws one
        // Cash(Clone) upward.
        Player.Tap("Car");
        Assert.False(car.halt);
        Assert.Equal("...", car.timerText.text);
        Assert.True(car.rb.velocity.magnitude >= 45);
        Assert.True(Find("Cash(Clone)").GetComponent<Rigidbody>().velocity.y > 0);
        // Halting and releasing the same car again at once still leaves a single Cash(Clone) live.
        Player.Tap("Car");
        Player.Tap("Car");
        Assert.Equal(1, Count("Cash(Clone)"));
    }

    [Fact]
    public void ASwipedCarBoostsWithItsTrail()
    {
        using var game = new Game();
        Click("Play");
        Wait(1);
        CarMovement car = Car();
        Player.Swipe("Car");
        Assert.True(car.Trail.activeSelf);
        Assert.True(car.rb.velocity.magnitude >= 90);
        // CarEngineSoundSwipeId is private, so reflection reads the id the swipe sound was
        // registered under, and the test checks that its clip is named "swipe".
        int sound = (int)typeof(CarMovement).GetField("CarEngineSoundSwipeId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(car);
        Assert.Equal("swipe", EazySoundManager.GetAudio(sound).Clip.name);
    }

    [Fact]
    public void CarsCrashAtTheCrossingAndTheGameEnds()
    {
        using var game = new Game();
        Click("Play");
        // Left alone, the traffic crashes at the crossing within WaitFor's 40 seconds.
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        float best = Get<scoresController>().bestKM;
        Assert.True(Init("GameOverPanel"));
        Assert.False(Init("GameplayPanel"));
        // The "##.##" format drops a zero whole part and trailing zeros: 12.5 shows as "12.5" and
        // 0.75 as ".75". The expected text is therefore built with the same format rather than
        // typed.
        Assert.Equal("New Best Score " + best.ToString("##.##"), Text("New Best Text"));
        Assert.Equal(best, PlayerPrefs.GetFloat("best"));
        Assert.True(Get<rotationPoint>().shouldRotate);
        // With the starting cash the offer text begins "Need "; the 600-coin test below gets a
        // purchase offer instead.
        Assert.StartsWith("Need ", Text("Info Text"));
    }

    [Fact]
    public void ReviveWithAVideoResumesAndWithoutShowsThePanel()
    {
        using var game = new Game();
        Click("Play");
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        // The barrier from before the revive is kept so its destruction can be checked; a new one
        // must take its place at index 0.
        GameObject oldBarrier = Get<rotationPoint>().Barrier[0];
        Click("Revive");
        Wait(0.6f);
        Assert.True(Get<gameManager>().gameStarted);
        Assert.False(Get<gameManager>().gameOver);
        Assert.True(Init("GameplayPanel"));
        Assert.False(oldBarrier);
        Assert.True(Get<rotationPoint>().Barrier[0]);
        Assert.True(Logged("Rewarded video shown"));

        // Calling Revive directly, twice with no frames between, must end with NotAvailablePanel
        // shown; ShowPanelOk closes it again.
        Get<UIController>().Revive();
        Get<UIController>().Revive();
        Assert.True(Find("NotAvailablePanel"));
        Click("ShowPanelOk");
        Assert.False(Find("NotAvailablePanel"));
    }

    [Fact]
    public void TheFirstRunTeachesTheControlsOnce()
    {
        // Not disposed: Game.Dispose deletes its folder, and the second launch must find the
        // finished tutorial saved there. The second Game's Dispose removes the shared folder at
        // the end.
        var game = new Game(tutorialDone: false);
        Click("Play");
        Wait(2);
        Assert.Equal("Tap on vehicle to Stop it.", Text("Message Text"));
        Player.Tap("Car");
        Assert.True(Car().halt);
        // After the car halts, 2.6 seconds bring the release prompt; after the release, 3 seconds
        // bring the swipe prompt, by which time a CarCopy has been logged.
        Wait(2.6f);
        Assert.Equal("Tap on vehicle to let it go.", Text("Message Text"));
        Player.Tap("Car");
        Assert.False(Car().halt);
        Wait(3);
        Assert.Equal("Swipe on the vehicle to speed it up", Text("Message Text"));
        Assert.True(Logged("CarCopy"));
        Player.Swipe("Car");
        Wait(1.5f);
        // A swipe ends the lessons: the completion panel opens, and TutorialStart shows the
        // closing message and switches the progress tracker on.
        Assert.True(Init("TutorialCompletePanel"));
        Click("TutorialStart");
        Assert.StartsWith("Perfect!", Text("Message Text"));
        Assert.True(Get<ProgressTracker>().enabled);

        using var again = new Game(tutorialDone: false, dir: game.Dir);
        Assert.True(Get<tutorialModule>().tutorialCompleted);
        // A second launch in the same process must leave one subscriber on the static OnDestroyCar
        // event, not one per launch.
        Assert.Single(CarMovement.OnDestroyCar.GetInvocationList());
    }

    [Fact]
    public void ScoringTheStepRaisesTheLevelSkyAndSpeed()
    {
        using var game = new Game();
        Click("Play");
        // Reaching level 2 sets the noon sky, a 1.5 traffic animation multiplier and a score speed
        // of 0.01, compared to 4 decimal places.
        Assert.True(WaitFor(() => Get<ProgressTracker>().currentLevel == 2));
        Assert.Equal(skyTransitionController.mood.noon, Get<skyTransitionController>().moods);
        Assert.Equal(1.5f, Find("Traffic Animator").GetComponent<Animator>().GetFloat("speed multiplier"));
        Assert.Equal(0.01f, Get<scoresController>().speed, 4);
        // One more second lets the sky transition finish with exactly one reflection probe render.
        Wait(1);
        Assert.Equal(1, Get<ReflectionProbe>().renders);
        Assert.True(Get<skyTransitionController>().transitionCompleted);
    }

    [Fact]
    public void TrainsLowerTheBarrierFromLevelTwoAndLightTheSignal()
    {
        using var game = new Game();
        Click("Play");
        Wait(0.6f);
        // At 0.6 seconds one train is out and the signal animator is initialised, while the
        // barrier joint targets 75.
        Assert.Equal(1, Count("Train(Clone)"));
        Assert.True(Init("Signal"));
        // This is a local function, so each check reads the joint from the barrierController found
        // at that moment.
        HingeJoint Joint() => Get<barrierController>().joint;
        Assert.Equal(75, Joint().spring.targetPosition);
        GameObject first = Find("Train(Clone)");
        Assert.True(WaitFor(() => !first));
        // By the time the first train is destroyed and the next is out, play must have reached
        // level 2, where the barrier joint targets -1.5.
        Assert.True(WaitFor(() => Count("Train(Clone)") == 1));
        Assert.True(Get<ProgressTracker>().currentLevel >= 2);
        Assert.Equal(-1.5f, Joint().spring.targetPosition);
        GameObject second = Find("Train(Clone)");
        Assert.True(WaitFor(() => !second));
        // A tenth of a second after the second train goes, the barrier is back at 75 and the
        // signal animator is off; a tap on the signal then sets stop.
        Wait(0.1f);
        Assert.Equal(75, Joint().spring.targetPosition);
        Assert.False(Init("Signal"));
        Player.Tap("Signal");
        Assert.True(Get<signalController>().stop);
    }

    [Fact]
    public void CrashesBreakObjectsAndFreeTheDriver()
    {
        using var game = new Game();
        Click("Play");
        // A car hitting the cone replaces it with one Cone Pieces(Clone) and leaves no object
        // named Cone.
        Assert.True(WaitFor(() => Count("Cone Pieces(Clone)") == 1));
        Assert.Equal(0, Count("Cone"));
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        // Select gives null for objects without CarMovement, so the null check comes first. First
        // throws, failing the test, if no car shows its trail object. That car's first ragdoll
        // part must have left kinematic mode.
        CarMovement wreck = Host.Live().Select(g => g.GetComponent<CarMovement>()).First(c => c != null && c.trailObject.activeSelf);
        Assert.False(wreck.GetComponentInChildren<ragdollActivator>().parts[0].isKinematic);
    }

    [Fact]
    public void TheGarageLoadsFreshAndSavedStates()
    {
        using (new Game())
        {
            // A fresh save selects the Taxi and leaves the Truck not purchased.
            Assert.Equal("selected", PlayerPrefs.GetString("Taxi"));
            Assert.Equal("not purchased", PlayerPrefs.GetString("Truck"));
        }
        // Vehicles are indexed Taxi 0, Jeep 1, Bus 2 and Truck 3. A saved "selected" Bus therefore
        // loads as lastSelected 2, and the Taxi saved as "purchased" still counts as owned.
        using var saved = new Game(prefs: () => { PlayerPrefs.SetString("Taxi", "purchased"); PlayerPrefs.SetString("Bus", "selected"); });
        vehicleSelection garage = Get<vehicleSelection>();
        Assert.Equal(2, garage.lastSelected);
        Assert.True(garage.vehicles[0].purchased);
        Assert.Equal("Bus - Selected", garage.vehicleText.text);
    }

    [Fact]
    public void BrowsingTheGarageWrapsAndEquipsOwnedCars()
    {
        using var game = new Game(prefs: () => PlayerPrefs.SetString("Jeep", "purchased"));
        vehicleSelection garage = Get<vehicleSelection>();
        Click("Shop");
        // Opening the shop hides the banner and adds the shop camera; leaving reverses both.
        Assert.False(Banners()[MediationSettings.bannerAdUnitId].Visible);
        Assert.True(Find("Shop Camera"));
        // There are four vehicles: Previous from 0 wraps to 3, and Next from 3 wraps to 0.
        // Stepping onto the owned Jeep at 1 equips it at once.
        Click("Previous");
        Assert.Equal(3, garage.index);
        Click("Next");
        Assert.Equal(0, garage.index);
        Click("Next");
        Assert.Equal(1, garage.lastSelected);
        Click("Next");
        // Leaving from the Bus at 2 snaps the index back to the equipped Jeep at 1 and hides that
        // car's shop model.
        Click("ShopBack");
        Assert.Equal(1, garage.index);
        Assert.True(garage.vehicles[1].vehicleObject.gameObject.activeSelf == false);
        Assert.True(Banners()[MediationSettings.bannerAdUnitId].Visible);
        Assert.False(Find("Shop Camera"));
    }

    [Fact]
    public void BuyingACarSpendsSavedCash()
    {
        using var game = new Game(prefs: () => PlayerPrefs.SetInt("cash", 150));
        Click("Shop");
        // Next from the Taxi lands on the Jeep. Buying it takes 150 down to 50, so it costs 100,
        // and it is selected with confetti. The Bus then can't be bought with 50 and stays
        // unowned.
        Click("Next");
        Click("Buy");
        Assert.Equal(50, PlayerPrefs.GetInt("cash"));
        Assert.Equal("selected", PlayerPrefs.GetString("Jeep"));
        Assert.True(Get<DailyReward>().confetti.isPlaying);
        Click("Next");
        Click("Buy");
        Assert.True(Logged("Not Enough Cash."));
        Assert.Equal("not purchased", PlayerPrefs.GetString("Bus"));
    }

    [Fact]
    public void TheBestDealIsOfferedAtGameOverAndBought()
    {
        using var game = new Game(prefs: () => PlayerPrefs.SetInt("cash", 600));
        Click("Play");
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        // With 600 coins the best deal offered costs 500. Buying the Bus through the shop and
        // reviving lowers the next offer to 100, the Jeep's price; BestBuy buys and selects the
        // Jeep, leaving 250.
        Assert.Equal("Unlock A New Vehicle For 500 Coins.", Text("Info Text"));
        // Clicks run in order: open the shop, step twice to the Bus, buy it, leave, and revive to
        // play until the next crash.
        foreach (string button in new[] { "Shop", "Next", "Next", "Buy", "ShopBack", "Revive" }) Click(button);
        Wait(1);
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        Assert.Equal("Unlock A New Vehicle For 100 Coins.", Text("Info Text"));
        Click("BestBuy");
        Assert.Equal("selected", PlayerPrefs.GetString("Jeep"));
        Assert.Equal(250, PlayerPrefs.GetInt("cash"));
        Click("Revive");
        Wait(1);
        Assert.True(WaitFor(() => Get<gameManager>().gameOver));
        // After that the offer text goes back to "Need " and BestBuy is disabled.
        Assert.StartsWith("Need ", Text("Info Text"));
        Assert.False(Find("BestBuy").GetComponent<Button>().interactable);
    }

    [Fact]
    public void TheDailyRewardGivesTheFirstUnownedCar()
    {
        using (new Game())
        {
            // The Taxi is owned from the start, so the reward shows the Jeep, the first car not
            // owned; claiming it saves LastDateTime and closes the panel.
            Click("DailyReward");
            Assert.True(Find("DailyRewardPanel"));
            Assert.True(Find("Jeep Model"));
            Click("Claim");
            Assert.Equal("purchased", PlayerPrefs.GetString("Jeep"));
            Assert.True(PlayerPrefs.HasKey("LastDateTime"));
            Assert.False(Find("DailyRewardPanel"));
        }
        // With every car owned, the reward opens neither its panel nor the shop camera.
        using var owned = new Game(prefs: () =>
        {
            foreach (string car in new[] { "Jeep", "Bus", "Truck" }) PlayerPrefs.SetString(car, "purchased");
        });
        Click("DailyReward");
        Assert.False(Find("DailyRewardPanel"));
        Assert.False(Find("Shop Camera"));
    }

    [Fact]
    public void PurchasesStayLockedUnpaidAndUnlockWhenPaid()
    {
        // Not disposed, so the relaunch below reads what this run saved. By default the store
        // answers no: both purchases log PaymentDeclined and change nothing.
        var game = new Game();
        Click("UnlockAll");
        Click("RemoveAds");
        Wait(0.1f);
        Assert.True(Logged("PaymentDeclined"));
        Assert.False(Get<vehicleSelection>().vehicles[3].purchased);
        Assert.True(Find("UnlockAll").GetComponent<Button>().interactable);
        Assert.NotEqual(1, PlayerPrefs.GetInt(AdsPlugin._RemoveAdPrefs));

        // The test answer is process-wide, so finally puts it back even if a click throws, keeping
        // later tests on declined payments.
        UnityPurchasing.SetTestAnswer(true);
        try
        {
            Click("UnlockAll");
            Click("RemoveAds");
            Wait(0.1f);
        }
        finally { UnityPurchasing.SetTestAnswer(false); }
        Assert.All(Get<vehicleSelection>().vehicles, v => Assert.True(v.purchased));
        // Removing ads also takes the banner view out of the plugin's map.
        Assert.False(Banners().ContainsKey(MediationSettings.bannerAdUnitId));
        using var again = new Game(dir: game.Dir);
        // After the relaunch both purchases show as PURCHASED and the RemoveAds button stays
        // disabled. Unlocking everything leaves the Taxi at index 0 selected.
        Assert.Equal("PURCHASED", Text("UnlockAll Text"));
        Assert.Equal(0, Get<vehicleSelection>().vehicles.FindIndex(v => v.selected));
        Assert.Equal("PURCHASED", Text("RemoveAds Text"));
        Assert.False(Find("RemoveAds").GetComponent<Button>().interactable);
    }

    [Fact]
    public void BannerAndRectangleHaveOneViewEachAndNoneOnceRemoved()
    {
        using var game = new Game();
        AdsPlugin ads = AdsPlugin.Instance;
        ads.requestRectangleAd(AdPosition.Center);
        BannerView rect = Banners()[MediationSettings.rectangleAdUnitId];
        ads.requestRectangleAd(AdPosition.Top);
        // Asking again with another position must reuse the same view rather than make a second
        // one.
        Assert.Same(rect, Banners()[MediationSettings.rectangleAdUnitId]);
        ads.hideRectangleAd();
        Assert.False(rect.Visible);
        ads.showRectangleAd();
        Assert.True(rect.Visible);
        ads.destroyRectangleAd();
        Assert.True(rect.Destroyed);
        PlayerPrefs.SetInt(AdsPlugin._RemoveAdPrefs, 1);
        // This passes only if destroyRectangleAd took the entry out of the map and the remove-ads
        // pref stops the new request from adding one.
        ads.requestRectangleAd(AdPosition.Center);
        Assert.False(Banners().ContainsKey(MediationSettings.rectangleAdUnitId));
    }

    [Fact]
    public void InterstitialsAlternateAndTheClosedOneReloads()
    {
        using var game = new Game();
        Click("Play");
        Wait(0.5f);
        // Leaving gameplay shows the gameplay-end interstitial; the next Play shows the selection
        // one.
        Click("Exit");
        Assert.True(Logged("Interstitial shown: " + MediationSettings.interOnGpEndAdUnitId));
        Wait(0.5f);
        Click("Play");
        Assert.True(Logged("Interstitial shown: " + MediationSettings.interOnSelectionAdUnitId));
        // Clearing the log first means the request found below is the selection interstitial
        // reloading after it closed, not its first load.
        Host.Log.Clear();
        Wait(0.5f);
        Assert.True(Logged("requestInterstitialAd(): with AdUnit: " + MediationSettings.interOnSelectionAdUnitId));
    }

    [Fact]
    public void ARewardIsHandedOnOnlyWhenEarnedBeforeClosing()
    {
        using var game = new Game();
        int rewards = 0;
        // The counter is a captured local, so the callback's increments are visible here.
        AdsPlugin.Instance.onCompleteRewardedVideo = () => rewards++;
        AdsPlugin.Instance.showRewardedVideo();
        Wait(0.2f);
        Assert.Equal(1, rewards);
        // After one full view a rewarded video must be available again.
        Assert.True(AdsPlugin.Instance.rewardedAvailable());
        // WatchToEnd belongs to a shared instance, so finally restores it. With it off, the video
        // closes before the reward is earned and the count stays at 1.
        RewardBasedVideoAd.Instance.WatchToEnd = false;
        try
        {
            AdsPlugin.Instance.showRewardedVideo();
            Wait(0.2f);
        }
        finally { RewardBasedVideoAd.Instance.WatchToEnd = true; }
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void MuteFlipsAndIsAppliedAtTheNextStart()
    {
        var game = new Game();
        Click("Mute");
        Assert.Equal(0, EazySoundManager.GlobalVolume);
        Assert.Equal("muted", Find("Mute Icon").GetComponent<Image>().sprite.name);
        // Volume is forced back to 1 so the relaunch must restore mute from the saved setting, not
        // from the process-wide static.
        EazySoundManager.GlobalVolume = 1;
        using var again = new Game(dir: game.Dir);
        Assert.Equal(0, EazySoundManager.GlobalVolume);
        Assert.True(Get<UIController>().mute);
        Click("Mute");
        Assert.Equal(1, EazySoundManager.GlobalVolume);
    }

    [Fact]
    public void LinksOpenTheirUrls()
    {
        using var game = new Game();
        // Each button opens one URL and the Terms link opens one more, five in all. The feedback
        // mail link comes first and the terms page last.
        foreach (string button in new[] { "Feedback", "RateUs", "Privacy", "Promotion" }) Click(button);
        Find("Terms").SetActive(false);
        Host.Live().First(g => g.name == "Terms").SetActive(true);
        Player.Run("link Terms terms");
        Assert.Equal(5, Host.OpenedUrls.Count);
        Assert.StartsWith("mailto:solroro@gmail.com?subject=com.something.something,v1.0", Host.OpenedUrls[0]);
        Assert.Equal("http://www.obvatix.com/privacypolicy/terms.html", Host.OpenedUrls[4]);
    }

    [Fact]
    public void ExitAsksThenEndsTheProgram()
    {
        using var game = new Game();
        Click("Exit");
        Assert.True(Find("QuitPanel"));
        Click("QuitYes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ScreenshotsAreSavedShownAndUploaded()
    {
        using var game = new Game();
        // Three seconds in, the game has already written Main.png to the save folder.
        Wait(3);
        Assert.True(File.Exists(Path.Combine(game.Dir, "Main.png")));
        Click("Screenshot");
        // network: true sleeps 2 ms of real time per frame, so the real upload has wall-clock time
        // to finish within 20 simulated seconds.
        Assert.True(WaitFor(() => Logged("Image uploaded"), 20, network: true));
        byte[] png = File.ReadAllBytes(Path.Combine(game.Dir, "screenshot.png"));
        // PNG stores the image width big-endian in bytes 16 to 19; the low two bytes give 1024 as
        // 0x04 << 8 | 0x00. The sprite shown is 1024 wide as well.
        Assert.Equal(1024, png[18] << 8 | png[19]);
        Assert.Equal(1024, Find("Screenshot Holder").GetComponent<Image>().sprite.texture.width);
        Assert.True(File.Exists(Path.Combine(game.Dir, "test.png")));
        // Clicking the image opens the saved test.png through a file:/ URL.
        Click("Image");
        Assert.Contains("file:/" + Path.Combine(game.Dir, "test.png"), Host.OpenedUrls);
    }

    [Fact]
    public void SharingUploadsTheScreenshotAndEnablesShare()
    {
        using var game = new Game();
        UIController ui = Get<UIController>();
        ui.isLive = false;
        Click("Screenshot");
        Wait(1.1f);
        Click("ShareFB");
        Assert.True(WaitFor(() => ui.shareButton.interactable, 20, network: true));
        // The log prefix "Image uploaded: " is 16 characters, so Substring(16) leaves the link.
        // The UI keeps the link without .png, and fetching it over HTTP must return test.png's
        // bytes.
        string link = Host.Log.Last(l => l.StartsWith("Image uploaded: ")).Substring(16);
        Assert.Equal(link.Replace(".png", ""), ui.imagePath);
        byte[] served = new System.Net.Http.HttpClient().GetByteArrayAsync(link).Result;
        Assert.Equal(File.ReadAllBytes(Path.Combine(game.Dir, "test.png")), served);
    }

    [Fact]
    public void TheCameraZoomsAndItsFollowersTrackIt()
    {
        using var game = new Game();
        Camera cam = Camera.main;
        Wait(6);
        // After 6 seconds the zoom settles 2 above 5 / aspect, to one decimal: an aspect of 0.5
        // gives 10 + 2 = 12.
        float baseSize = 5 / cam.aspect;
        Assert.Equal(baseSize + 2, cam.orthographicSize, 1);
        Assert.Equal(30, cam.transform.position.y);
        // The follower copies the camera's local height, and the billboard is tilted to -90
        // degrees on x; the editor Adjust button then zeroes minScopeSizeOffset.
        Assert.Equal(cam.transform.localPosition.y, Find("Camera Follower").transform.localPosition.y);
        Assert.Equal(-90, Find("Billboard").transform.eulerAngles.x, 1);
        Player.Editor("Main Camera", "Adjust");
        Assert.Equal(0, Get<cameraAnimationController>().minScopeSizeOffset, 3);
    }

    [Fact]
    public void TheLanesAnimationHidesThenShowsTheLanes()
    {
        using var game = new Game();
        lanesController lanes = Get<lanesController>();
        MeshRenderer Mid() => lanes.midLane.GetComponent<MeshRenderer>();
        MeshRenderer Center() => lanes.centerLanes[0].GetComponent<MeshRenderer>();
        // The lanes hide together within 3 seconds. Then the mid lane returns alone within 2, and
        // within 2 more the center lanes replace it.
        Assert.True(WaitFor(() => !Mid().enabled && !Center().enabled, 3));
        Assert.True(WaitFor(() => Mid().enabled, 2));
        Assert.False(Center().enabled);
        Assert.True(WaitFor(() => Center().enabled, 2));
        Assert.False(Mid().enabled);
    }

    [Fact]
    public void SmallEffectsRun()
    {
        using var game = new Game();
        Click("Fade");
        Assert.True(Init("Fader"));
        particleColorChanger colors = Get<particleColorChanger>();
        // The changer must hand its first gradient object itself, not a copy, to the confetti's
        // colour over lifetime.
        Assert.Same(colors.colorChangeList[0].customer_Gradient, Get<DailyReward>().confetti.colorOverLifetime.color.gradient);
        // With time stopped, Start must restore a time scale of 1 and remove its button.
        Time.timeScale = 0;
        Click("Start");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("Start"));
        Click("Play");
        Wait(1);
        Player.Tap("Car");
        Player.Tap("Car");
        Assert.Equal(1, Count("Cash(Clone)"));
        // Cash from a released car is gone within 2 seconds.
        Wait(2);
        Assert.Equal(0, Count("Cash(Clone)"));
    }

    [Fact]
    public void MouseInputIsReadAsTouches()
    {
        using var game = new Game();
        // Each Frame1 between pointer changes lets the helper compare with the last frame.
        // Pressing gives Began, and moving from 100 to 300 gives Moved with delta y 300 - 100 =
        // 200. The next frame logs an upward swipe.
        Host.SetPointer(new Vector2(100, 100), true);
        Assert.Equal(TouchPhase.Began, InputHelper.GetTouches()[0].phase);
        Host.Frame1();
        Host.SetPointer(new Vector2(100, 300), true);
        Touch moved = InputHelper.GetTouches()[0];
        Assert.Equal(TouchPhase.Moved, moved.phase);
        Assert.Equal(200, moved.deltaPosition.y);
        Host.Frame1();
        Assert.True(Logged("[SwipeAction: Up, From (100.0, 100.0), To (100.0, 300.0)"));
        // Releasing gives Ended, and one frame later no touch remains.
        Host.SetPointer(new Vector2(100, 300), false);
        Assert.Equal(TouchPhase.Ended, InputHelper.GetTouches()[0].phase);
        Host.Frame1();
        Assert.Empty(InputHelper.GetTouches());
    }

    [Fact]
    public void EditorButtonsRunOnTheStandIn()
    {
        using var game = new Game();
        vehicleSelection garage = Get<vehicleSelection>();
        // Editor buttons run directly: seperateWheels fills the wheel list, and renameVehicles and
        // createPivots name the first car and its new first child Taxi. loadVehicles resets
        // lastSelected to 0, and the recorder's capture counts one shot.
        Player.Editor("Garage", "seperateWheels");
        Assert.NotEmpty(garage.vehicles[0].wheels);
        Player.Editor("Garage", "renameVehicles");
        Assert.Equal("Taxi", garage.vehicles[0].vehicleObject.name);
        Player.Editor("Garage", "createPivots");
        Assert.Equal("Taxi", garage.vehicles[0].vehicleObject.GetChild(0).name);
        Player.Editor("Garage", "loadVehicles");
        Assert.Equal(0, garage.lastSelected);
        Player.Editor("Recorder", "capture");
        Assert.Equal(1, Get<captureScreenshot>().counter);
    }
}
