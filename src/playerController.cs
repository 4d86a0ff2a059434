/*
 * Publishes a single instance. In Start it subscribes to ProgressTracker, so each level change
 * raises OnSpeedChanged and then tells scoresController to raise its speed.
 */
using UnityEngine;

public class playerController : MonoBehaviour
{
    public static playerController instance;

    public delegate void speedChanged();
    public speedChanged OnSpeedChanged;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Every level up speeds the traffic and the score.
        ProgressTracker.instance.OnLevelChanged += () =>
        {
            if (OnSpeedChanged != null)
            {
                OnSpeedChanged();
            }
            scoresController.instance.IncrementSpeed();
        };
    }
}
