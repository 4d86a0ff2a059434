/*
 * Keeps the last awakened instance so callers can play its confetti with children.
 */
using UnityEngine;

public class DailyReward : MonoBehaviour
{
    public static DailyReward instance;

    public ParticleSystem confetti;

    void Awake()
    {
        instance = this;
    }

    public void blowConfetti()
    {
        confetti.Play(true);
    }
}
