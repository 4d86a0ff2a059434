using Hellmade.Sound;
using UnityEngine;

/// <summary>
/// Raises the level each time the score reaches the next step. Only runs while enabled, so the
/// tutorial can hold it.
/// </summary>
public class ProgressTracker : MonoBehaviour
{
    public static ProgressTracker instance;

    public int currentLevel = 1;
    public float levelStep = 10;
    public AudioClip winSound;

    public delegate void levelChanged();
    public levelChanged OnLevelChanged;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (scoresController.instance.currentKM >= currentLevel * levelStep)
        {
            currentLevel++;
            PlaySoundWin();
            if (OnLevelChanged != null)
            {
                OnLevelChanged();
            }
        }
    }

    public void PlaySoundWin()
    {
        EazySoundManager.PlaySound(winSound, 1);
    }
}
