/*
 * Builds the two scenes in code for Host: Register maps "boot" to Boot and "test" to Game. Each
 * builder creates objects through Add, Btn, Txt, Off and Box, sets the fields the game's
 * components read, and wires buttons to component methods or short lambdas. The object names are
 * what Player's commands and Look refer to. Game lays out two car lanes crossing at the origin, a
 * train track at z = 50 behind a barrier and a signal, and the UI under a Canvas root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The game's two scenes, built as the Unity scenes would hold them: every field the code reads is set
/// and every button is wired to the first-commit method it calls.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Created on the first Game build and reused after that, so every load of the game scene reads
    /// UploadUrl from the same instance.
    /// </summary>
    static ImageHost imageHost;

    public static void Register()
    {
        Host.RegisterScene("boot", Boot);
        Host.RegisterScene("test", Game);
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var g = new GameObject(name);
        // Without a parent the object stays at the scene root.
        if (parent) g.transform.SetParent(parent);
        // Every GameObject already has a Transform and can hold only one, so for T = Transform the
        // existing one is returned instead of added.
        return typeof(T) == typeof(Transform) ? g.transform as T : g.AddComponent<T>();
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        Button b = Add<Button>(name, parent);
        // A button without a handler still exists for the fields that reference it, such as the
        // UI's share and image buttons.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Text Txt(string name, Transform parent) => Add<Text>(name, parent);

    static GameObject Off(GameObject g)
    {
        // Inactive objects and their children are skipped by Player's Find and Look, which both
        // filter on activeInHierarchy.
        g.SetActive(false);
        return g;
    }

    static T Box<T>(string name, Vector3 position, Vector3 size, string tag, bool trigger = false) where T : Component
    {
        T c = Add<T>(name);
        c.transform.position = position;
        c.tag = tag;
        // Reuses a BoxCollider already on the new object, otherwise adds one; size and the trigger
        // flag are set either way.
        BoxCollider box = c.GetComponent<BoxCollider>() ?? c.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return c;
    }

    static void Boot()
    {
        AdsPlugin ads = Add<AdsPlugin>("AdsPlugin");
        ads.gameObject.AddComponent<AndroidPermissionsUsage>();
        // The consent buttons pass true or false to the ads plugin's initiliazePlugin.
        Btn("Accept", null, () => ads.initiliazePlugin(true));
        Btn("Decline", null, () => ads.initiliazePlugin(false));
        Add<sceneLoader>("SceneLoader");
    }

    static void Game()
    {
        if (imageHost == null) imageHost = new ImageHost();
        Add<AdsPlugin>("AdsPlugin");

        Camera cam = Add<Camera>("Main Camera");
        // The MainCamera tag lets Camera.main find this camera, as Player.Press and
        // InputController's raycast both require.
        cam.tag = "MainCamera";
        cameraAnimationController camAnim = cam.gameObject.AddComponent<cameraAnimationController>();
        camAnim.cam = cam;
        camAnim.adjustedYOffset = 30;
        camAnim.scopeOffset = 2;
        aspectRatioAdjuster adjuster = cam.gameObject.AddComponent<aspectRatioAdjuster>();
        adjuster.camAnimController = camAnim;
        adjuster.defaultWidth = 5;
        Add<CameraTransofrm>("Camera Follower").camT = cam.transform;
        Add<faceObject>("Billboard").lookAt = cam.gameObject;

        // The manager objects below are parented under the GameManager object.
        gameManager gm = Add<gameManager>("GameManager");
        Transform managers = gm.transform;
        imgurUploader uploader = Add<imgurUploader>("ImgurUploader", managers);
        // The uploader's URL comes from the shared ImageHost.
        uploader.uploadUrl = imageHost.UploadUrl;
        IAPPlugin iap = Add<IAPPlugin>("IAPPlugin", managers);
        // Set right after AddComponent, before IAPPlugin's Start registers it as a store product
        // ahead of the first frame's updates.
        iap.removeAdsProductId = "com.ralmedex_remove_ads";
        cashManager cash = Add<cashManager>("CashManager", managers);
        Add<InputController>("InputController", managers);
        ProgressTracker progress = Add<ProgressTracker>("ProgressTracker", managers);
        // ProgressTracker compares currentKM with currentLevel × levelStep, so with a step of 2
        // the level rises at 2, then 4, then 6 KM.
        progress.levelStep = 2;
        progress.winSound = new AudioClip { name = "win" };
        Add<playerController>("PlayerController", managers);
        Animator traffic = Add<Animator>("Traffic Animator", managers);
        // Starting at 1 makes Look list this animator as "speed multiplier=1".
        traffic.SetFloat("speed multiplier", 1);
        traffic.gameObject.AddComponent<speedController>();

        scoresController scores = Add<scoresController>("Scores", managers);
        scores.scoreType = scoresController.type.manualUpdate;
        scores.bestKMText = Txt("Best Text", managers);
        scores.currentKMText = Txt("Current Text", managers);
        scores.newBestText = Txt("New Best Text", managers);
        scores.confettiParticleSystem = Add<ParticleSystem>("Best Confetti", managers);
        scores.audioSource = scores.gameObject.AddComponent<AudioSource>();

        // The skybox starts with the ground and sky colours of the first mood, day, listed below.
        Material sky = new Material();
        sky.SetColor("_Color1", new Color(0.4f, 0.7f, 0.3f));
        sky.SetColor("_Color2", new Color(0.5f, 0.8f, 1f));
        RenderSettings.skybox = sky;
        skyTransitionController skyController = Add<skyTransitionController>("Sky");
        skyController.rp = Add<ReflectionProbe>("Reflection Probe");
        // Three moods in order: day, noon, night, each with a ground colour and a sky colour.
        skyController.moodsColors = new List<skyTransitionController.moodColors>
        {
            new skyTransitionController.moodColors { moodName = "day", groundColor = new Color(0.4f, 0.7f, 0.3f), skyColor = new Color(0.5f, 0.8f, 1f) },
            new skyTransitionController.moodColors { moodName = "noon", groundColor = new Color(0.8f, 0.6f, 0.3f), skyColor = new Color(1f, 0.6f, 0.3f) },
            new skyTransitionController.moodColors { moodName = "night", groundColor = new Color(0.1f, 0.1f, 0.2f), skyColor = new Color(0f, 0f, 0.1f) },
        };

        // UI: each screen is an animated panel.
        Transform canvas = new GameObject("Canvas").transform;
        UIController ui = Add<UIController>("UIController", canvas);
        ui.faderAnim = Add<Animator>("Fader", canvas);
        ui.shopAnim = Add<Animator>("ShopPanel", canvas);
        ui.mainScreenAnim = Add<Animator>("MainScreenPanel", canvas);
        // Only the main screen starts with init set, so at load Look reports MainScreenPanel and
        // no other animated panel.
        ui.mainScreenAnim.SetBool("init", true);
        ui.cameraAnim = Add<Animator>("Camera Animator", canvas);
        ui.gameOverAnim = Add<Animator>("GameOverPanel", canvas);
        ui.gameplayAnim = Add<Animator>("GameplayPanel", canvas);
        ui.settingsAnimator = Add<Animator>("SettingsPanel", canvas);
        // Plain inactive objects rather than animators; once activated, Look lists them as panels
        // because they have no Animator.
        ui.DailyRewardAnim = Off(new GameObject("DailyRewardPanel"));
        ui.screenshotHolder = Add<Image>("Screenshot Holder", canvas);
        ui.screenshotCamera = Add<Camera>("Screenshot Camera");
        ui.screenshotCamera.enabled = false;
        ui.shareButton = Btn("Share", canvas);
        // Share starts non-interactable, so Player.Click refuses it until something enables it.
        ui.shareButton.interactable = false;
        ui.imageButton = Btn("Image", canvas);
        ui.isLive = true;
        ui.icon = Add<Image>("Mute Icon", canvas);
        ui.muteSprite = new Sprite { name = "muted" };
        ui.normalSprite = new Sprite { name = "sound" };
        ui.icon.sprite = ui.normalSprite;
        ui.removeAdsText = Txt("RemoveAds Text", canvas);
        ui.removeAdsText.text = "REMOVE ADS";
        // Goes through BuyProductID with the id set above; before the store has initialized, that
        // call only logs and returns.
        ui.RemoveAdsButton = Btn("RemoveAds", canvas, () => IAPPlugin.instance.BuyProductID(iap.removeAdsProductId));
        ui.unlockAllText = Txt("UnlockAll Text", canvas);
        ui.unlockAllText.text = "UNLOCK ALL";
        ui.GamePlayBGSound = new AudioClip { name = "gameplay" };
        ui.LevelFailSound = new AudioClip { name = "fail" };
        ui.ShowPanel = Off(new GameObject("NotAvailablePanel"));
        ui.QuitPanel = Off(new GameObject("QuitPanel"));
        Camera shopCamera = Add<Camera>("Shop Camera");
        // The shop camera's object starts inactive and is handed to the UI as CameraShop.
        ui.CameraShop = Off(shopCamera.gameObject);

        // Garage: the garage's cars, wheels and buttons.
        vehicleSelection garage = Add<vehicleSelection>("Garage");
        // The garage is created just above, so its BuyAllCarsIAP can bind as the UnlockAll
        // handler.
        ui.UnlockAllButton = Btn("UnlockAll", canvas, garage.BuyAllCarsIAP);
        garage.wheelsParent = new GameObject("Wheels").transform;
        garage.wheelNames = new List<string> { "Wheel" };
        string[] names = { "Taxi", "Jeep", "Bus", "Truck" };
        // Prices match names by index: Taxi 0, Jeep 100, Bus 250, Truck 500.
        int[] prices = { 0, 100, 250, 500 };
        for (int i = 0; i < names.Length; i++)
        {
            Transform model = new GameObject(names[i] + " Model").transform;
            model.SetParent(garage.transform);
            // Each model sits under the garage with Body, Wheel Front and Wheel Back children, and
            // the vehicle gets an empty wheels list.
            foreach (string part in new[] { "Body", "Wheel Front", "Wheel Back" }) new GameObject(part).transform.SetParent(model);
            // Index 0, the Taxi, is the only free vehicle; the rest are paid.
            garage.vehicles.Add(new vehicleSelection.vehicle
            {
                name = names[i], price = prices[i], vehicleObject = model, wheels = new List<GameObject>(),
                purchaseType = i == 0 ? vehicleSelection.vehicle.type.free : vehicleSelection.vehicle.type.paid,
            });
        }
        garage.vehicleText = Txt("Vehicle Text", canvas);
        garage.cashText = Txt("Cash Text", canvas);
        garage.infoText = Txt("Info Text", canvas);
        garage.priceNeededText = Txt("Price Needed Text", canvas);
        garage.buyButton = Btn("Buy", canvas, garage.buyVehicle);
        garage.selectButton = Btn("Select", canvas, garage.selectVehicle);
        garage.bestBuyButton = Btn("BestBuy", canvas);
        // BestBuy has no handler and starts disabled.
        garage.bestBuyButton.interactable = false;
        DailyReward reward = Add<DailyReward>("DailyReward");
        reward.confetti = Add<ParticleSystem>("Confetti", reward.transform);
        particleColorChanger colors = Add<particleColorChanger>("Confetti Colors");
        // A single colour entry, confetti, points at the daily-reward confetti with a default
        // Gradient.
        colors.colorChangeList = new[] { new particleColorChanger.colorChange { Name = "confetti", colored_ParticleSystem = new[] { reward.confetti }, customer_Gradient = new Gradient() } };

        // Display, barrier and signal.
        Transform barrierParent = new GameObject("Barrier Parent").transform;
        // The barrier sits at z = 44, just before the track at z = 50, on the same line as the
        // signal at x = 10.
        barrierParent.position = new Vector3(-8, 0, 44);
        barrierController barrierPrefab = Add<barrierController>("Barrier");
        Host.MakePrefab(barrierPrefab.gameObject);
        barrierPrefab.tag = "Barrier";
        // The Barrier tag and a hinge spring target of 75 go on the object passed to MakePrefab;
        // the display gets one instance of it under the barrier parent.
        barrierPrefab.joint = barrierPrefab.gameObject.AddComponent<HingeJoint>();
        barrierPrefab.joint.spring.targetPosition = 75;
        rotationPoint display = Add<rotationPoint>("Display");
        display.target = new GameObject("Display Car").transform;
        display.target.SetParent(display.transform);
        display.speed = 1;
        display.BarrierParent = barrierParent.gameObject;
        display.BarrierPrefab = new[] { barrierPrefab.gameObject };
        display.Barrier = new[] { Object.Instantiate(barrierPrefab.gameObject, barrierParent) };
        ui.cameraRotationPoint = display;
        // The display also serves as the UI's cameraRotationPoint, and ShopBackBack hides its back
        // button.
        display.ShopBackBackButton = Btn("ShopBackBack", canvas, display.HideBackButton).gameObject;

        // Lanes: two car lanes crossing at the origin, and a train track behind a barrier.
        lanesController lanes = Add<lanesController>("Lanes");
        lanes.midLane = Add<setState>("Mid Lane", lanes.transform);
        lanes.midLane.gameObject.AddComponent<MeshRenderer>();
        lanes.centerLanes = new[] { Add<setState>("Center Lane A", lanes.transform), Add<setState>("Center Lane B", lanes.transform) };
        foreach (setState s in lanes.centerLanes) s.gameObject.AddComponent<MeshRenderer>();
        Animator lanesAnim = Add<Animator>("Lanes Animator", lanes.transform);
        lanesAnim.behaviours.Add(new animScriptTest());
        // With no velocity the lanes object stays put, while the ClipStandIn replays Scale Lanes
        // and drives Scale Over Time from 0 to 1 every 2 seconds.
        ClipStandIn lanesClip = lanesAnim.gameObject.AddComponent<ClipStandIn>();
        lanesClip.animator = lanesAnim;
        lanesClip.state = "Scale Lanes";
        lanesClip.parameter = "Scale Over Time";
        lanesClip.length = 2;

        // A shared cash prefab with a Rigidbody and a destroyMe deathtimer of 2; the car uses it
        // for both normal and near-miss cash.
        GameObject cashPrefab = Host.MakePrefab(new GameObject("Cash"));
        cashPrefab.AddComponent<Rigidbody>();
        cashPrefab.AddComponent<destroyMe>().deathtimer = 2;

        CarMovement car = Add<CarMovement>("Car");
        car.tag = "Vehicle";
        // Expects a BoxCollider and a Rigidbody on the car's object once CarMovement is added;
        // InputController's raycast finds the car through this 2 × 1 × 4 box.
        car.GetComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        car.GetComponent<Rigidbody>().drag = 1;
        car.maxTimer = 6;
        car.fillbar = Add<Image>("Fill Bar", car.transform);
        car.timerText = Txt("Timer Text", car.transform);
        car.timerText.text = "...";
        car.HeadLights = new[] { Add<Light>("Head Light L", car.transform), Add<Light>("Head Light R", car.transform) };
        car.anim = car.gameObject.AddComponent<Animator>();
        car.cashPrefab = car.cashPrefabNearMiss = cashPrefab;
        car.spark = Add<ParticleSystem>("Spark", car.transform);
        car.particleSystem = Add<ParticleSystem>("Boost", car.transform);
        car.trailObject = Off(new GameObject("Wreck Trail"));
        car.trailObject.transform.SetParent(car.transform);
        car.Trail = Off(new GameObject("Trail"));
        car.Trail.transform.SetParent(car.transform);
        car.CarEngineSound = new AudioClip { name = "engine" };
        car.SwipeSound = new AudioClip { name = "swipe" };
        ragdollActivator driver = Add<ragdollActivator>("Driver", car.transform);
        driver.parts = new[] { Add<Rigidbody>("Driver Body", driver.transform) };
        // The single driver body starts kinematic, so physics does not move it until the flag is
        // cleared.
        driver.parts[0].isKinematic = true;
        // Both lane spawners instantiate this car object.
        Host.MakePrefab(car.gameObject);

        ObjectSpawn laneA = Add<ObjectSpawn>("Lane A Spawner");
        laneA.transform.position = new Vector3(-40, 0, 0);
        // A yaw of 90 points spawned cars along +x, so lane A runs from x = -40 to its end trigger
        // at x = 30. Lane B runs along +z from z = -56 to z = 30, and the lanes cross at the
        // origin.
        laneA.transform.eulerAngles = new Vector3(0, 90, 0);
        laneA.objects = new[] { car.gameObject };
        ObjectSpawn laneB = Add<ObjectSpawn>("Lane B Spawner");
        laneB.transform.position = new Vector3(0, 0, -56);
        laneB.objects = new[] { car.gameObject };
        // Each Destroyer trigger is thin along its lane's direction of travel and 6 wide across
        // it.
        Box<Transform>("Lane A End", new Vector3(30, 0, 0), new Vector3(2, 2, 6), "Destroyer", true);
        Box<Transform>("Lane B End", new Vector3(0, 0, 30), new Vector3(6, 2, 2), "Destroyer", true);
        GameObject pieces = Host.MakePrefab(new GameObject("Cone Pieces"));
        pieces.AddComponent<destroyMe>().deathtimer = 3;
        // A breakable cone sits on lane A at x = 16; its broken-pieces prefab has a destroyMe
        // deathtimer of 3.
        Box<objectBreaker>("Cone", new Vector3(16, 0, 0), new Vector3(1, 1, 1), "breakable").brokenPrefab = pieces;

        trainMover train = Add<trainMover>("Train");
        train.tag = "Train";
        train.gameObject.AddComponent<Rigidbody>();
        // The 3 × 3 × 12 box is long on the train's local z, which the spawner's 90° yaw lines up
        // with world x.
        train.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 12);
        // With no animator, ClipStandIn only moves the train at 15 units a second along world +x.
        // From the spawner at x = -60 to the track end at x = 60 is 120 units, or 8 seconds.
        train.gameObject.AddComponent<ClipStandIn>().velocity = new Vector3(15, 0, 0);
        train.TrainComingSound = new AudioClip { name = "train coming" };
        Host.MakePrefab(train.gameObject);
        ObjectSpawn trains = Add<ObjectSpawn>("Train_Spawner");
        trains.transform.position = new Vector3(-60, 0, 50);
        trains.transform.eulerAngles = new Vector3(0, 90, 0);
        trains.objects = new[] { train.gameObject };
        Box<Transform>("Track End", new Vector3(60, 0, 50), new Vector3(2, 4, 8), "Destroyer", true);
        // The signal is a solid, untagged box at x = 10, z = 44 that holds the train spawner.
        signalController signal = Box<signalController>("Signal", new Vector3(10, 0, 44), new Vector3(2, 2, 2), "Untagged");
        signal.anim = signal.gameObject.AddComponent<Animator>();
        signal.spawner = trains;

        // Tutorial and the smaller UI pieces.
        tutorialModule tutorial = Add<tutorialModule>("Tutorial");
        // The tutorial drives lane A's spawner and shares the ProgressTracker set up above.
        tutorial.vehicleSpawner = laneA;
        tutorial.randomizer = Add<randomizeObjects>("Randomizer");
        tutorial.clickAnimator = Add<Animator>("Click Hint", canvas);
        tutorial.messageAnimator = Add<Animator>("MessagePanel", canvas);
        tutorial.messageText = Txt("Message Text", canvas);
        tutorial.levelsProgress = progress;
        tutorial.ComppletePanel = Add<Animator>("TutorialCompletePanel", canvas);
        tutorial.particles = Add<ParticleSystem>("Tutorial Particles", canvas);

        UIController_Custom custom = Add<UIController_Custom>("UIController_Custom", canvas);
        custom.startButton = Btn("Start", canvas, custom.startGame);
        TextPic terms = Add<TextPic>("Terms", canvas);
        // Each href name in the text matches a hyperlinkName below; Player's link command passes
        // such a name to onHrefClick.
        terms.text = "Read our <a href=terms>Terms</a> and <a href=privacy>Privacy Policy</a>.";
        HrefManager links = terms.gameObject.AddComponent<HrefManager>();
        links.hyperLinkDetails.Add(new HyperLinkDetails { hyperlinkName = "terms", hyperlinkURL = "http://www.obvatix.com/privacypolicy/terms.html" });
        links.hyperLinkDetails.Add(new HyperLinkDetails { hyperlinkName = "privacy", hyperlinkURL = "http://www.obvatix.com/privacypolicy/privacy.html" });
        Add<captureScreenshot>("Recorder");

        // Play takes four steps: main screen out, gameplay screen in, camera animation on, then
        // gm.startGame(true).
        Btn("Play", canvas, () => { ui.fadeMainScreen(false); ui.fadeGameplayScreen(true); ui.animateCamera(true); gm.startGame(true); });
        Btn("Fade", canvas, () => ui.fade(true));
        Btn("Settings", canvas, () => ui.fadeSettingsScreen(true));
        Btn("SettingsBack", canvas, () => ui.fadeSettingsScreen(false));
        Btn("Mute", canvas, ui.muteVolume);
        Btn("Feedback", canvas, ui.feedback);
        Btn("RateUs", canvas, ui.rateUs);
        Btn("Privacy", canvas, ui.PrivacyButton);
        Btn("Promotion", canvas, ui.PromotionButton);
        Btn("Exit", canvas, ui.ExitApplication);
        Btn("QuitYes", canvas, ui.Quit);
        Btn("Shop", canvas, () => ui.fadeShop(true));
        // ShopBack restores the last selected vehicle before fading the shop out.
        Btn("ShopBack", canvas, () => { garage.SetLastSelectedVehicle(); ui.fadeShop(false); });
        Btn("Next", canvas, garage.nextVehicle);
        Btn("Previous", canvas, garage.previousVehicle);
        Btn("DailyReward", canvas, () => ui.fadeDailyReward(true));
        Btn("DailyRewardBack", canvas, () => ui.fadeDailyReward(false));
        // Claim is a child of the inactive DailyRewardPanel, so Player finds it only once that
        // panel is active.
        Btn("Claim", ui.DailyRewardAnim.transform, garage.CliamVehicleReward);
        Btn("Revive", canvas, ui.Revive);
        Btn("ShowPanelOk", canvas, ui.HideShowPanel);
        Btn("Screenshot", canvas, ui.takeScreenshot);
        Btn("ShareFB", canvas, ui.shareFB);
        Btn("TutorialStart", canvas, tutorial.StartGame);
    }
}
