/*
 * Tracks the current and best distance scores and keeps the best in PlayerPrefs under "best". In
 * autoUpdate mode the score grows each frame by speed times deltaTime once the game has started;
 * otherwise it grows by one per increaseScore call. OnGameOver compares the two scores and, for a
 * new best, saves it and plays confetti and a sound unless muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class scoresController : MonoBehaviour {
    public static scoresController instance;
    public type scoreType;
    public float bestKM, currentKM, speed;
    public Text bestKMText, currentKMText,newBestText;

    public int taps;
    public AudioClip audio;
    public AudioSource audioSource;

    public ParticleSystem confettiParticleSystem;

    void Awake(){
        instance = this;
    }
	// Use this for initialization
	void Start () {
        if(PlayerPrefs.HasKey("best")){
            // The fallback 0 matters only if the key is missing, which HasKey has already ruled
            // out.
            bestKM = PlayerPrefs.GetFloat("best", 0);}
        else{
            bestKM=0;
            //create the best
            PlayerPrefs.SetFloat("best",0);
            PlayerPrefs.Save();
    }
        currentKM = 0;
        currentKMText.text = bestKM + " Best";

        //Change text to current score
        gameManager.instance.OnGameStarted += () => {
            currentKMText.text = currentKM + " Current";
        };
    }

    public void increaseScore(){
        if (gameManager.instance.gameOver)
            return;
        currentKM += 1;
        // The "##.##" format drops zeros that are not needed: 12.5 shows "12.5", 3 shows "3", and
        // 0 shows an empty string.
        currentKMText.text = (currentKM).ToString("##.##")+ " Score";
    }

    // Update is called once per frame
    void Update () {
        if(gameManager.instance.gameStarted &&scoreType==type.autoUpdate){
            // Speed is therefore the score gained per second, e.g. speed 0.5 adds 0.5 each second
            // at any frame rate.
            currentKM += Time.deltaTime * speed;
            currentKMText.text = (currentKM).ToString("##.##") + "KM";
        }
	}

    void OnDisable(){
    }

    public void IncrementSpeed(){
        // Each call raises the per-second gain by 0.01.
        speed += 0.01f;
    }

    public void OnGameOver(){
        // A tie is not a new best, so an equal score takes the else branch.
        if (bestKM < currentKM){
            bestKM = currentKM;
            newBestText.text = "New Best Score " + bestKM.ToString("##.##");
            PlayerPrefs.SetFloat("best", bestKM);

            //particle + sound
            if(confettiParticleSystem){
            confettiParticleSystem.Play(true);}
            if (!UIController.instance.mute)
            {
                if(audioSource )
                audioSource.PlayOneShot(audio);
            }
        }
        else{
            newBestText.text = "Best Score " + bestKM.ToString("##.##");
        }
    }

    public enum type
    {
        autoUpdate = 0,
        manualUpdate = 1
    }
}
