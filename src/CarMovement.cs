/*
 * Drives a physics car that is pushed forward every physics step until a tap stops it. While the
 * car is stopped, a countdown starts after a delay, drains a fill bar, blinks the headlights in
 * its second half, and releases the car when it reaches zero. A second tap, a swipe while the
 * pointer is held, or letGo(true) releases the car, and the first release spawns one cash object.
 * Tutorial flags decide which inputs act and fire the static tutorial delegates. The halt, stop,
 * initiateTimer and linearSpeed fields are shared between FixedUpdate, the input handlers and the
 * coroutines, and together they carry the car's state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class CarMovement : MonoBehaviour
{
	public bool stop;




	public int linearSpeed = 1000;
	/// <summary>
	/// Holds the speed captured in Start, so release paths can restore it after a stop sets
	/// linearSpeed to 0.
	/// </summary>
	int initLinearSpeed;
	public ObjectSpawn objectSpwaner;
	public Rigidbody rb;
	[Space(10)]
	public ParticleSystem spark;
	public GameObject trailObject;
	public bool halt;
	[Space(10)]
	public Image fillbar;
	public Text timerText;
	public float Timer, maxTimer;
	public bool initiateTimer;
	[Space(10)]
	public float initiateTimerAfter = 5f;
	[Space(10)]
	public Light[] HeadLights;
	public float headlightBlinkTimer = 0.5f, maxHeadlightBlinkTimer = 0.5f;
	public Animator anim;
	public GameObject cashPrefab, cashPrefabNearMiss;
	public bool cashPrefabGenerated;


	public ParticleSystem particleSystem;

    //sounds
    public AudioClip CarEngineSound;
    public AudioClip SwipeSound;
    int CarEngineSoundId;
    int CarEngineSoundSwipeId;
    public GameObject Trail;
    /// <summary>
    /// These delegates are static, so each subscriber hears tutorial events from every car
    /// instance.
    /// </summary>
    public static TutorialStopCar OnTutorialStopCar;
	public static TutorialTapCar OnTapCar;
	public static TutorialSwipeCar OnSwipeCar;
	public static TutorialDestroyCar OnDestroyCar;

	public delegate void TutorialDestroyCar();
	public delegate void TutorialStopCar();
	public delegate void TutorialSwipeCar();
	public delegate void TutorialTapCar();


	public bool isSuprizeCar;

    /// <summary>
    /// Counts down while the game runs and is reset to 30 by every tap; after 30 seconds with no
    /// tap it clears the spawner's waiting flag.
    /// </summary>
    float minCallTimer = 30f;
	void Start ()
	{
		rb = GetComponent<Rigidbody>();
		initLinearSpeed = linearSpeed;
		headlightBlinkTimer = maxHeadlightBlinkTimer;
		Timer = maxTimer;
		if (isSuprizeCar)
		{
			rb.AddForce(transform.forward * 75, ForceMode.VelocityChange);
		}
		if (!anim)
		{
			anim = GetComponent<Animator>();
		}

		// Starts the engine loop at volume 0.4 and keeps its ID so stop and destroy paths can
		// silence it later.
		CarEngineSoundId = Hellmade.Sound.EazySoundManager.PlaySound(CarEngineSound, 0.4f,true);
    }



    private void OnEnable()
    {
        // Subscriptions are paired with OnDisable, so disabled or destroyed cars stop receiving
        // swipe and destroy events.
        InputController.OnSwipeTrue += AddForceOnSwipe;
        rotationPoint.OnDestroyCar += DestroySelf;
    }

    private void OnDisable()
    {
        InputController.OnSwipeTrue -= AddForceOnSwipe;
        rotationPoint.OnDestroyCar -= DestroySelf;
    }

    void FixedUpdate()
    {
        if (gameManager.instance.gameStarted)
        {
            minCallTimer = Mathf.Clamp(minCallTimer - Time.deltaTime, 0, 30);
            if (minCallTimer == 0)
            {
                objectSpwaner.waiting = false;
                minCallTimer = 30;
            }

        }
        if (spark)
		{
			// The spark's scale is reset while it is idle, because OnCollisionEnter multiplies it;
			// without the reset, repeated hits would compound the scale.
			if (!spark.isPlaying || spark.isStopped)
			{
				spark.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		if (halt)
		{
			if (initiateTimer)
			{
				// The clamp to [0, maxTimer] lets Timer land exactly on 0, which the equality test
				// below relies on.
				Timer = Mathf.Clamp(Timer - Time.deltaTime, 0f, maxTimer);
				fillbar.fillAmount = Timer / maxTimer;
				// Blinking runs only in the second half of the countdown: with maxTimer 10, it
				// begins once Timer drops below 5, and the lights toggle every
				// maxHeadlightBlinkTimer seconds.
				if (fillbar.fillAmount < 0.5f)
				{
					headlightBlinkTimer = Mathf.Clamp(headlightBlinkTimer - Time.deltaTime, 0f, maxHeadlightBlinkTimer);
					if (headlightBlinkTimer == 0f)
					{
						for (int i = 0; i < HeadLights.Length; i++)
						{
							if (!HeadLights[i].enabled)
							{
								HeadLights[i].enabled = true;
							}
							else
							{
								HeadLights[i].enabled = false;
							}
						}
						headlightBlinkTimer = maxHeadlightBlinkTimer;
					}
				}
				// The cast truncates the value, so 4.7 seconds shows as "4".
				timerText.text = (int)Timer + "";
				// At zero the car is released with its speed restored, but without the forward
				// impulse that a tap gives.
				if (Timer == 0f)
				{
					initiateTimer = false;
					Timer = maxTimer;
					fillbar.fillAmount = 1f;
					timerText.text = "...";
					linearSpeed = initLinearSpeed;
					stop = halt = false;
				}
			}
		}
		else
		{
			// Scales the force by the step length; at speed 1000 and a 0.02 s step, each step adds
			// a relative force of 20.
			rb.AddRelativeForce(Vector3.forward * (linearSpeed * Time.deltaTime));
		}
	}

    bool isMouseDown;
    /// <summary>
    /// Delays clearing isMouseDown by 0.1 s, so a swipe event reported just after release still
    /// passes the check in AddForceOnSwipe.
    /// </summary>
    public void OnMouseUpUpdate()
    {
        Invoke("SetMouseDownFalse", 0.1f);
    }

    void SetMouseDownFalse()
    {
        isMouseDown = false;
    }
    public void OnMouseDownUpdate()
    {
        // Taps are ignored once the game is over.
        if (gameManager.instance.gameOver) return;
        isMouseDown = true;
        minCallTimer = 30f;
        if (anim)
		{
			anim.Play("click");
		}
		if (stop)
		{
			// During the tutorial, a stopped car can be released only when LetItGo is set.
			if (!tutorialModule.instance.tutorialCompleted && tutorialModule.LetItGo == false) {
				return;
			}

			// touch event
			try
			{
				if (!tutorialModule.instance.tutorialCompleted && tutorialModule.LetItGo == true)
				{
					OnTapCar();
				}
			}
			catch (System.Exception)
			{ }

			initiateTimer = false;
			// Stopping by name works because the coroutine is started with the string overload;
			// this cancels a pending delay so the countdown does not begin after release.
			StopCoroutine("initiateDelayTimer");
			Timer = maxTimer;
			fillbar.fillAmount = 1f;
			timerText.text = "...";
			halt = stop = false;
			linearSpeed = initLinearSpeed;
			// VelocityChange adds 50 units per second of speed regardless of mass.
			rb.AddForce(transform.forward * 50, ForceMode.VelocityChange);
			if (particleSystem)
			{
				particleSystem.Play(true);
			}
			for (int i = 0; i < HeadLights.Length; i++)
			{
				HeadLights[i].enabled = false;
			}
			headlightBlinkTimer = maxHeadlightBlinkTimer;
			// cashPrefabGenerated makes the tap, swipe and letGo paths share one cash drop per
			// car.
			if (!cashPrefabGenerated)
			{
				cashPrefabGenerated = true;
				Instantiate(cashPrefab, transform.position + new Vector3(0, 5, 0), transform.rotation).GetComponent<Rigidbody>().AddForce(Vector3.up * 10, ForceMode.Impulse);
			}
            Hellmade.Sound.EazySoundManager.PlaySound(SwipeSound,1);
        }
		else
		{
			// on stop car event 
			try
			{
				// The tutorial stop zeroes velocity and silences the engine, but leaves
				// linearSpeed unchanged and starts no countdown; the check below then returns
				// before the normal stop.
				if (!tutorialModule.instance.tutorialCompleted && tutorialModule.IsStop==true)
				{
					halt = stop = true;
					rb.velocity = Vector3.zero;
					timerText.text = "!!";
                    try
                    {
                        var carAudio = Hellmade.Sound.EazySoundManager.GetAudio(CarEngineSoundId);
                        carAudio.Stop();
                    }
                    catch (System.Exception)
                    {
                    }
                    OnTutorialStopCar();

				}
			}
			catch (System.Exception)
			{ }

			if (!tutorialModule.instance.tutorialCompleted)
			{
				return;
			}
				// A normal stop zeroes both the speed and the velocity, shows "!!", silences the
				// engine, and starts the delay before the countdown.
				halt = stop = true;

				linearSpeed = 0;

				rb.velocity = Vector3.zero;
				timerText.text = "!!";
            try
            {
                var carAudio = Hellmade.Sound.EazySoundManager.GetAudio(CarEngineSoundId);
                carAudio.Stop();
            }
            catch (System.Exception)
            {
            }
            StartCoroutine("initiateDelayTimer");
		}


	}

	/// <summary>
	/// Acts only while the pointer is held, and releases the car whatever its stop state is, with
	/// an impulse of 100, twice the tap's 50.
	/// </summary>
	void AddForceOnSwipe()
	{
        if (isMouseDown)
        {
            if (!tutorialModule.instance.tutorialCompleted && tutorialModule.IsSwipe == false)
            {
                return;
            }

            // touch event
            try
            {
                if (!tutorialModule.instance.tutorialCompleted && tutorialModule.IsSwipe == true)
                {
                    OnSwipeCar();
                }
            }
            catch (System.Exception)
            { }

            try
            {
                if (!cashPrefabGenerated)
                {
                    cashPrefabGenerated = true;
                    Instantiate(cashPrefab, transform.position + new Vector3(0, 5, 0), transform.rotation).GetComponent<Rigidbody>().AddForce(Vector3.up * 10, ForceMode.Impulse);
                }
            }
            catch (System.Exception)
            { }

            initiateTimer = false;
            StopCoroutine("initiateDelayTimer");
            Timer = maxTimer;
            fillbar.fillAmount = 1f;
            timerText.text = "...";
            halt = stop = false;
            linearSpeed = initLinearSpeed;
            rb.AddForce(transform.forward * 100, ForceMode.VelocityChange);
            if (particleSystem)
            {
                particleSystem.Play(true);
            }
            for (int i = 0; i < HeadLights.Length; i++)
            {
                HeadLights[i].enabled = false;
            }
            headlightBlinkTimer = maxHeadlightBlinkTimer;
            // The trail is shown only for swipe releases.
            Trail.SetActive(true);
            // Keeps the swipe sound's ID so the Destroyer trigger can stop it.
            CarEngineSoundSwipeId= Hellmade.Sound.EazySoundManager.PlaySound(SwipeSound,1);
        }
	}

	
	/// <summary>
	/// When true, releases the car without resetting the timer, fill bar or headlights. When false,
	/// stops the car without starting the countdown or stopping the engine sound.
	/// </summary>
	public void letGo(bool val)
	{
		if (anim)
		{
			anim.Play("click");
		}
		if (val)
		{
			StopCoroutine("initiateDelayTimer");
			halt = stop = false;
			timerText.text = "...";
			linearSpeed = initLinearSpeed;
			rb.AddForce(transform.forward * 50, ForceMode.VelocityChange);
			if (!cashPrefabGenerated)
			{
				cashPrefabGenerated = true;
				// ForceMode.Force applies this only as a one-step force, unlike the Impulse used
				// on the other cash drops.
				Instantiate(cashPrefab, transform.position + new Vector3(0, 5, 0), transform.rotation).GetComponent<Rigidbody>().AddForce(Vector3.up * 10, ForceMode.Force);
			}
		}
		else
		{
			halt = stop = true;

			linearSpeed = 0;
			timerText.text = "!!";
			gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}

	IEnumerator initiateDelayTimer()
	{
		// initiateTimer is checked only before the wait. A release during the wait stops the
		// coroutine.
		if (!initiateTimer)
		{
			// With initiateTimerAfter at 5, FixedUpdate begins draining Timer 5 seconds after the
			// stop.
			yield return new WaitForSeconds(initiateTimerAfter);
			initiateTimer = true;
		}
	}
    private void OnCollisionEnter(Collision other)
    {        if (spark && !spark.isPlaying)
        {
            // Places the spark at the first contact point.
            spark.gameObject.transform.position = other.contacts[0].point;
            // Grows the spark with impact speed, clamped to between 1 and 10 times its size;
            // FixedUpdate resets the scale afterwards.
            spark.gameObject.transform.localScale *= Mathf.Clamp(rb.velocity.magnitude, 1f, 10f);
            spark.Play(true);
        }
        if (other.gameObject.tag == "Vehicle" || other.gameObject.tag == "Train" || other.gameObject.tag == "Barrier")
        {
            trailObject.SetActive(true);
            // The second assignment replaces the first, leaving only the Y position frozen so the
            // car can spin after a crash.
            rb.constraints = RigidbodyConstraints.None;
            rb.constraints = RigidbodyConstraints.FreezePositionY;
            if (GetComponentInChildren<ragdollActivator>())
            {
                GetComponentInChildren<ragdollActivator>().activateRagdoll();
            }
            // A new game-over sequence is not started once gameManager already reports game over.
            if (!gameManager.instance.gameOver)
            {
                StartCoroutine(gameOver());
            }
            // Setting halt cuts off the forward force in FixedUpdate.
            halt = true;
        }
        if (other.gameObject.tag == "breakable")
        {
            other.gameObject.GetComponent<objectBreaker>().breakMe();
        }
    }

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Destroyer")
		{
			// Reaching a Destroyer trigger counts as a car passed, adds score, and frees the
			// spawner.
			scoresController.instance.increaseScore();
            objectSpwaner.waiting = false;
            if (this.gameObject != null)
			{

				// destroyReported makes the tutorial destroy signal fire at most once per car.
				if (!tutorialModule.instance.tutorialCompleted && !destroyReported)
				{
					OnDestroyCar();
					destroyReported = true;
				}
			}
			// Destroy takes effect at the end of the frame, so the sound cleanup below still runs
			// on this instance.
			Destroy(this.gameObject);
            try
            {
                var carAudio = Hellmade.Sound.EazySoundManager.GetAudio(CarEngineSoundId);
                if (carAudio.IsPlaying)
                {
                    carAudio.Stop();
                }
                var carSwipeAudio = Hellmade.Sound.EazySoundManager.GetAudio(CarEngineSoundSwipeId);
                if (carSwipeAudio.IsPlaying)
                {
                    carSwipeAudio.Stop();
                }
            }
            catch (System.Exception)
            {
            }

		}
	}

	bool destroyReported;
	IEnumerator gameOver()
	{
		// Uses a realtime wait, so the 2-second delay is unaffected by Time.timeScale.
		yield return new WaitForSecondsRealtime(2f);
		gameManager.instance.startGame(false);
		stop = true;
	}

	/// <summary>
	/// Called through rotationPoint's destroy event; frees the spawner and stops the engine sound
	/// before removing the car.
	/// </summary>
	public void DestroySelf()
	{
        objectSpwaner.waiting = false;
        Hellmade.Sound.EazySoundManager.GetAudio(CarEngineSoundId)?.Stop();
        Destroy(this.gameObject);
	}

	public void DropCash()
	{
           // Unlike the release drops, this near-miss cash is not limited by cashPrefabGenerated
           // and can spawn on every call.
           Instantiate(cashPrefabNearMiss, transform.position + new Vector3(0, 5, 0), transform.rotation).GetComponent<Rigidbody>().AddForce(Vector3.up * 10, ForceMode.Force);
    }

	

		


}
