/*
 * Runs a one-time tutorial: when the game starts it spawns a vehicle and walks the player through
 * stopping it, letting it go and swiping it. CarMovement events mark each gesture as done, and
 * delayed Invoke calls show the next message. The static flags IsStop, LetItGo and IsSwipe mark
 * which gesture the current step expects, and every step sets all three. A "completed" value in
 * PlayerPrefs skips the tutorial on later runs and keeps levelsProgress enabled.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class tutorialModule : MonoBehaviour
{
    public CarMovement randomCarmover;
    public ObjectSpawn vehicleSpawner;
    public randomizeObjects randomizer;

    public static tutorialModule instance = null;

    //in the end of tutorial
    [Space(10f)]
    public bool tutorialCompleted = false;

    public tutorial OnTutorialCompleted;

    public delegate void tutorial();

    [Space(10f)]
    public Animator clickAnimator;

    public Animator messageAnimator;
    public Text messageText;

    //triggered
    public bool triggered = false;
    public static bool IsStop;
    public static bool LetItGo;
    public static bool IsSwipe;
    public ProgressTracker levelsProgress;
    bool IsGenrateCar = false;

    public Animator ComppletePanel;
    public ParticleSystem particles;

    private void Awake()
    {
        // The static instance points to whichever component awoke last.
        instance = this;
        if (PlayerPrefs.GetString("tutorial") == "completed")
        {
            tutorialCompleted = true;
            if (levelsProgress)
                levelsProgress.enabled = true;
        }
    }

    void Start()
    {
        // Subscribes in Start, so gameManager.instance must already be set by then.
        gameManager.instance.OnGameStarted += () =>
        {
            if (!tutorialCompleted)
            {
                StartCoroutine(vehicleSpawner.SpawnDownObject(1, 10000));
                Invoke("ShowMessageStopCar", 1.6f);
                // levelsProgress stays disabled until letGo runs at the end of the tutorial.
                if (levelsProgress)
                    levelsProgress.enabled = false;
            }
        };
        CarMovement.OnTutorialStopCar += TapOnCar;
        CarMovement.OnTapCar += TapOnCarComplete;
        CarMovement.OnDestroyCar += RegenrateCar;
        CarMovement.OnSwipeCar += SwipeComplete;
    }

    void OnDestroy()
    {
        CarMovement.OnTutorialStopCar -= TapOnCar;
        CarMovement.OnTapCar -= TapOnCarComplete;
        CarMovement.OnDestroyCar -= RegenrateCar;
        CarMovement.OnSwipeCar -= SwipeComplete;
    }
    /// <summary>
    /// The first step shows 1.6 seconds after the game starts and expects a stop tap.
    /// </summary>
    void ShowMessageStopCar()
    {
        if (messageAnimator)
        {
            messageAnimator.SetBool("init", true);
        }

        IsStop = true;
        LetItGo = false;
        IsSwipe = false;
        messageText.text = "Tap on vehicle to Stop it.";
    }
    public void TapOnCar()
    {
        if (!tutorialCompleted)
        {
            if (messageAnimator)
            {
                messageAnimator.SetBool("init", false);
            }

            // All flags stay cleared through this 1-second delay and the further 1.5 seconds in
            // ShowMessageGo, so no gesture is expected until OnMessageShowComplete sets LetItGo.
            Invoke("ShowMessageGo", 1);
            IsStop = false;
            LetItGo = false;
            IsSwipe = false;
        }
    }
    public void ShowMessageGo()
    {
        if (messageAnimator)
        {
            messageAnimator.SetBool("init", true);
        }

        messageText.text = "Tap on vehicle to let it go.";
        Invoke("OnMessageShowComplete", 1.5f);
    }
    void OnMessageShowComplete()
    {
        LetItGo = true;
        IsStop = false;
        IsSwipe = false;
    }
    public void TapOnCarComplete()
    {
        if (!tutorialCompleted)
        {
            if (messageAnimator)
            {
                messageAnimator.SetBool("init", false);
            }

            // The swipe step appears 2.5 seconds later; until then no gesture is expected.
            Invoke("ShowMessageSwipe", 2.5f);
            LetItGo = false;
            IsStop = false;
            IsSwipe = false;
        }
    }
    public void ShowMessageSwipe()
    {
        if (messageAnimator)
        {
            messageAnimator.SetBool("init", true);
        }

        LetItGo = false;
        IsStop = false;
        IsSwipe = true;
        messageText.text = "Swipe on the vehicle to speed it up";
    }
    public void SwipeComplete()
    {
        // Setting IsGenrateCar stops RegenrateCar from spawning replacement vehicles once the
        // swipe is done.
        IsGenrateCar = true;
        LetItGo = false;
        IsStop = false;
        IsSwipe = false;
        particles.Play();
        ProgressTracker.instance.PlaySoundWin();
        Invoke("ShowPanel",1.3f);
        if (messageAnimator)
        {
            messageAnimator.SetBool("init", false);
        }
    }

    void ShowPanel()
    {
        // Completion is stored here, but PlayerPrefs.Save is only called in letGo.
        ComppletePanel.SetBool("init", true);
        PlayerPrefs.SetString("tutorial", "completed");
    }
    /// <summary>
    /// Hides the completion panel, releases the vehicle through letGo and hides the final message
    /// three seconds later.
    /// </summary>
    public void StartGame()
    {
        ComppletePanel.SetBool("init", false);

        letGo();
        Invoke("fadeMessage",3);
    }

    void fadeMessage()
    {
        messageAnimator.SetBool("init",false);
    }
    public void letGo()
    {
        if (vehicleSpawner.spawnedVehicle)
        {
            vehicleSpawner.spawnedVehicle.letGo(true);
        }

        // After this, TapOnCar, TapOnCarComplete and RegenrateCar ignore further events.
        tutorialCompleted = true;
        if (clickAnimator)
        {
            clickAnimator.SetBool("init", false);
        }

        if (messageAnimator)
        {
            messageAnimator.SetBool("init", true);
        }
        messageText.text = "Perfect! Tap or Swipe any vehicle to stop or move.";

        PlayerPrefs.SetString("tutorial", "completed");
        GameAnalytics.NewDesignEvent("UI_Navigation:Tuorial_Completed:Panel_Opened", 0f);
        // Writes the completed flag to disk now rather than at application quit.
        PlayerPrefs.Save();
        if(levelsProgress)
            levelsProgress.enabled = true;
    }
    public void RegenrateCar()
    {
        // A destroyed vehicle is replaced only while the tutorial is running and before the swipe
        // step has been completed.
        if (!tutorialCompleted && !IsGenrateCar)
        {
            Debug.Log("CarCopy");
            StartCoroutine(vehicleSpawner.SpawnDownObject(1, 10000));
        }
        
    }
}
