/*
 * Acts as the game's UI hub, reached through the static instance. Awake restores the persisted
 * mute setting, makes sure an IAPPlugin exists and preloads a rewarded ad. The panel methods drive
 * Animator "init" bools and raise the shop and daily reward delegates that other scripts subscribe
 * to. The class also renders share screenshots, uploads them when isLive is set, and runs the
 * revive flow from a rewarded ad back into gameplay. Mute and purchase flags are read from
 * PlayerPrefs as "true"/"false" strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System.Runtime.Serialization.Json;
using Hellmade.Sound;
using SimpleJSON;
using GameAnalyticsSDK;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;
public class UIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; vehicleSelection subscribes to this object's delegates in its OnEnable, so
    /// this Awake has to run before that.
    /// </summary>
    public static UIController instance;

    public Animator faderAnim, shopAnim, mainScreenAnim, cameraAnim, gameOverAnim, gameplayAnim, settingsAnimator;
    public GameObject DailyRewardAnim;

    public Image screenshotHolder;
    public Camera screenshotCamera;
    public Button shareButton, imageButton;

    [TextArea(1, 2)]
    public string shareTitle;

    [TextArea(1, 10)]
    public string shareDiscription;
    /// <summary>
    /// imagePath holds the uploaded image link without ".png" (set by getLink) and gates the share
    /// button; localImagePath is the on-disk file that gets uploaded and opened.
    /// </summary>
    public string imagePath, localImagePath;

    Texture2D screenshot;

    public string userid;
    public bool isLive;

    [Header("Settings Parameters")]
    public bool mute;
    public Image icon;
    public Sprite muteSprite, normalSprite;
    [Space (10)]
    public Text removeAdsText;
    public Button RemoveAdsButton;
    [Space(10)]
    public Text unlockAllText;
    public Button UnlockAllButton;

    public delegate void shop();
    /// <summary>
    /// Raised by fadeShop, which checks each one for null because it stays null until something
    /// subscribes.
    /// </summary>
    public shop OnShopOpened, OnShopClosed;

    public delegate bool OnDailyReward();
    /// <summary>
    /// Only the open result is used. When several methods subscribe, invoking a multicast delegate
    /// returns the result of the last one.
    /// </summary>
    public OnDailyReward OnDailyRewardOpen, OnDailyRewardClose;
    public AudioClip GamePlayBGSound, LevelFailSound;
    public GameObject ShowPanel;
    public GameObject QuitPanel;
    public rotationPoint cameraRotationPoint;

    [Header("Share Parameters")]
    public string shareLink = "https://play.google.com/store/apps/details?id=com.ralmedex.traffic.jam.unblock.car.driving.games";
    [Header("Feedback Area")]
    public string FeedbackURL = "solroro@gmail.com";
    public string bundleID = "com.something.something";
    public string version = "v1.0";
    public GameObject CameraShop;
    /// <summary>
    /// Restores the mute state before any music starts. It creates an IAPPlugin only when none
    /// exists in the scene, then preloads a rewarded ad for Revive.
    /// </summary>
    private void Awake()
    {
        instance = this;
        // When the key is missing it is created as "false", and mute and the icon keep their
        // inspector values.
        if (PlayerPrefs.HasKey("mute"))
        {
            if (PlayerPrefs.GetString("mute") == "true")
            {
                mute = true;
                icon.sprite = muteSprite;
                EazySoundManager.GlobalVolume = 0;
            }
            else
            {
                mute = false;
                icon.sprite = normalSprite;
                EazySoundManager.GlobalVolume = 1;
            }
        }
        else
        {
            PlayerPrefs.SetString("mute", "false");
            PlayerPrefs.Save();
        }

        if (FindObjectOfType<IAPPlugin>() == null)
        {
            GameObject temp = new GameObject("IAP Manager");
            temp.AddComponent<IAPPlugin>();
        }
        else
        {
            Debug.Log("IAPPlugin Found.");
        }
        // Music starts only after GlobalVolume has been set from the saved flag.
        EazySoundManager.PlayMusic(GamePlayBGSound, 0.5f, true, true, 0.1f, 1f);
        AdsPlugin.Instance.requestRewardedVideo(MediationSettings.rewardedAdUnitId);
    }
    // Start is called before the first frame update
    void Start()
    {
        // getLink receives each upload's link, and Update then enables the share button.
        imgurUploader.instance.OnImgUploaded += getLink;

        if (PlayerPrefs.GetString("unlock all") == "true")
        {
            UnlockAllButton.interactable = false;
            unlockAllText.text = "PURCHASED";
        }
        if (PlayerPrefs.GetString("ads removed") == "true")
        {
            RemoveAdsButton.interactable = false;
            removeAdsText.text = "PURCHASED";
        }

        // The method name is passed as a string, so it has to match takeFirstScreenshot exactly;
        // the call fires after three seconds.
        Invoke("takeFirstScreenshot" , 3);
    }

    private void takeFirstScreenshot()
    {
        // The capture is taken only on the menu before play begins, and only once: an existing
        // Main.png in persistentDataPath skips it.
        if (gameManager.instance.gameStarted == false)
        {
            if (!File.Exists(Application.persistentDataPath + "/Main.png"))
            {
                ScreenCapture.CaptureScreenshot("Main.png");
                print("First Screenshot Taken.");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polls every frame until an upload link arrives; nothing here disables the button again.
        if (imagePath != string.Empty && !shareButton.interactable)
        {
            shareButton.interactable = true;
        }
    }
    public string getLink(string link)
    {
        // Every ".png" occurrence is removed, so "abc.png" becomes "abc". The original link is
        // returned unchanged.
        imagePath = link.Replace(".png", string.Empty);
        return link;
    }

    #region Panel Functions
    public void FacebookLogin()
    {
    }
    public void fade(bool value)
    {
        faderAnim.SetBool("init", value);
    }

    public void fadeShop(bool value)
    {
        shopAnim.SetBool("init", value);
        // Opening shows the shop camera and raises OnShopOpened; closing hides the camera and
        // raises OnShopClosed, where vehicle selection hides the browsed car.
        if (value)
        {
            CameraShop.SetActive(true);
            CameraShop.GetComponent<Camera>().enabled = true;
            GameAnalytics.NewDesignEvent("UI_Navigation:Car_Selection_Screen:Screen_Open", 0);

            if (OnShopOpened != null)
            {
                OnShopOpened();
            }
        }
        else
        {
            CameraShop.SetActive(false);
            CameraShop.GetComponent<Camera>().enabled = false;
            if (OnShopClosed != null)
            {
                OnShopClosed();
            }
        }
    }

    public void fadeDailyReward(bool value)
    {
        if (value)
        {
            if (OnDailyRewardOpen != null)
            {
                // If the handler reports no reward, the method returns before the camera is turned
                // on. With no handler at all, the camera is shown anyway.
                bool rewardAvailable = OnDailyRewardOpen();
                DailyRewardAnim.SetActive(rewardAvailable);

                if (!rewardAvailable)
                    return;
            }
            CameraShop.SetActive(true);
            CameraShop.GetComponent<Camera>().enabled = true;
            GameAnalytics.NewDesignEvent("UI_Navigation:Car_Selection_Screen:Screen_Open", 0);
        }
        else
        {
            CameraShop.SetActive(false);
            CameraShop.GetComponent<Camera>().enabled = false;
            DailyRewardAnim.SetActive(false);
            // The bool returned by the close delegate is ignored.
            if (OnDailyRewardClose != null)
            {
                OnDailyRewardClose();
            }
        }
    }

    public void fadeMainScreen(bool value)
    {
        mainScreenAnim.SetBool("init", value);
        if (value)
        {
            GameAnalytics.NewDesignEvent("UI_Navigation:Main_Menu_Screen:Sceen_Opened", 0);
        }
    }

    public void fadeGameoverScreen(bool value)
    {
        gameOverAnim.SetBool("init", value);
        cameraAnim.SetBool("gameover", value);
        if (value)
        {
            // All sounds stop first, so the fail track replaces the gameplay music instead of
            // mixing with it.
            EazySoundManager.StopAllSounds();
            EazySoundManager.PlayMusic(LevelFailSound, 0.7f, true, true, 0.5f, 0.5f);
        }
    }
    public void fadeGameplayScreen(bool value)
    {
        gameplayAnim.SetBool("init", value);
    }

    public void fadeSettingsScreen(bool value)
    {
        settingsAnimator.SetBool("init", value);
    }
    #endregion

    #region Functions
    public void animateCamera(bool value)
    {
        cameraAnim.SetBool("init", value);
        if (value)
        {
            // An interstitial ad is offered only when the camera animation is switched on.
            AdsPlugin.Instance.ShowInterstatialAdUpdate();
        }
    }

    public void takeScreenshot()
    {
        StartCoroutine(RecordFrame());
    }

   
    IEnumerator RecordFrame()
    {
        // Waits for the end of the frame so the camera draws a finished scene.
        yield return new WaitForEndOfFrame();
        int resWidth = 1024;
        int resHeight = 1024;
        screenshotCamera.enabled = true;
        // Uses a 24-bit depth buffer; the texture is RGB24 without mipmaps, filled by ReadPixels
        // from the active render texture.
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        screenshotCamera.targetTexture = rt;
        Texture2D _screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        screenshotCamera.Render();
        RenderTexture.active = rt;
        _screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        _screenShot.Apply();
        // Both targets are cleared before rt is destroyed, so neither the camera nor
        // RenderTexture.active points at the freed texture.
        screenshotCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        // The (0,0) pivot puts the sprite's origin at its bottom-left corner.
        Sprite tempSprite = Sprite.Create(_screenShot, new Rect(0, 0, resWidth, resHeight), new Vector2(0, 0));
        screenshotHolder.sprite = tempSprite;
        screenshot = _screenShot;

        byte[] bytes = _screenShot.EncodeToPNG();
        string filePath = Application.persistentDataPath + "/screenshot.png";
        File.WriteAllBytes(filePath, bytes);

        screenshotCamera.enabled = false;

        // The lambda reads localImagePath at click time, so it opens test.png (set just below),
        // not screenshot.png. Each call adds one more listener to imageButton.
        imageButton.onClick.AddListener(() =>
        {
            openImage("file:/" + localImagePath);
        });

        localImagePath = Application.persistentDataPath + "/test.png";
        // This is a real-time wait, so the full-screen capture happens one second later even when
        // Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1);

        ScreenCapture.CaptureScreenshot("test.png");


        // The upload runs only when isLive is set; a thrown exception is logged, not rethrown.
        if (isLive)
        {
            yield return new WaitForEndOfFrame();
            try
            {
                imgurUploader.instance.UploadImageFromFile(localImagePath);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
    }

    public void openImage(string path)
    {
        Debug.Log("Opening image: " + path);

        Application.OpenURL(path);
    }

    public void saveToDrive()
    {
    }
    void HandleMediaSaveCallback(string error)
    {
    }
    void HandleMediaPickCallback(string path)
    {
        // The picked path becomes the file that shareFB uploads.
        localImagePath = path;

        Debug.Log(path);
    }

    public void shareFB()
    {
        imgurUploader.instance.UploadImageFromFile(localImagePath);
    }
    public void feedback()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Navigation:Feedback_BtnClick", 1);
        // The subject is bundleID and version joined by a comma; %0D%0A is a URL-encoded line
        // break inside the body.
        Application.OpenURL("mailto:" + FeedbackURL + "?subject=" + bundleID + "," + version + "&body=Email%0D%0ABody");
    }
    public void rateUs()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Navigation:RateUs_BtnClick", 1);
        Application.OpenURL(shareLink);
    }

    public void muteVolume()
    {
        // The flag is saved as the "true"/"false" string that Awake reads back, and GlobalVolume
        // switches between 0 and 1.
        if (mute)
        {
            mute = false;
            icon.sprite = normalSprite;
            PlayerPrefs.SetString("mute", "false");
            EazySoundManager.GlobalVolume = 1;
        }
        else
        {
            mute = true;
            icon.sprite = muteSprite;
            PlayerPrefs.SetString("mute", "true");
            EazySoundManager.GlobalVolume = 0;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// These mirror the PlayerPrefs checks in Start, for purchases made during the session.
    /// </summary>
    public void allVehiclesUnlocked()
    {
        UnlockAllButton.interactable = false;
        unlockAllText.text = "PURCHASED";
    }

    public void adsRemoved()
    {
        RemoveAdsButton.interactable = false;
        removeAdsText.text = "PURCHASED";
    }
    public void PrivacyButton()
    {
        Application.OpenURL("http://www.obvatix.com/privacypolicy/privacy.html");
        GameAnalytics.NewDesignEvent("UI_Navigation:Main_Menu_Screen:PrivacyPolicy_BtnClick", 0);
    }
    public void PromotionButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralmedex.flip.extreme.bmx.boy.bicycle.games");
    }
    public void ExitApplication()
    {
        QuitPanel.SetActive(true);
        AdsPlugin.Instance.ShowInterstatialAdUpdate();
    }
    public void Quit()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Navigation:Exit_Panel:Yes_BtnClick", 0);
        Application.Quit();
    }

    public void Revive()
    {
        // ReviveTrue starts as soon as the ad is shown, not when it finishes. A new rewarded ad is
        // requested in both branches so the next attempt has one loading.
        if (AdsPlugin.Instance.rewardedAvailable())
        {
            AdsPlugin.Instance.showRewardedVideo();
            StartCoroutine(ReviveTrue());
            AdsPlugin.Instance.requestRewardedVideo(MediationSettings.rewardedAdUnitId);
        }
        else
        {
            ShowPanel.SetActive(true);
            AdsPlugin.Instance.requestRewardedVideo(MediationSettings.rewardedAdUnitId);
        }
    }

    IEnumerator ReviveTrue()
    {
        // This is a scaled-time delay, so it does not end while Time.timeScale is 0.
        yield return new WaitForSeconds(0.5f);
        // Screens are swapped and camera rotation stops before gameManager resumes play; then the
        // gameplay music that was stopped at game over restarts.
        fadeGameoverScreen(false);
        cameraRotationPoint.StopRotate();
        fadeGameplayScreen(true);
        gameManager.instance.ReviveGame();
        EazySoundManager.StopAll();
        EazySoundManager.PlayMusic(GamePlayBGSound, 0.5f, true, true, 0.1f, 1f);
        GameAnalytics.NewDesignEvent("UI_Navigation:Rewarded:PlayerRevive", 0);
    }
    public void HideShowPanel()
    {
        ShowPanel.SetActive(false);
    }
    #endregion
}
