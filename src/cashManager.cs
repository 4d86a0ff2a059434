/*
 * Awake publishes the single instance and reads the saved balance, defaulting to 0. decrementCash
 * subtracts the amount, writes and saves it at once, then raises OnCashUpdated if anything has
 * subscribed.
 */
using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs under cashKey.
/// </summary>
public class cashManager : MonoBehaviour
{
    public static cashManager instance;

    public int totalCash;
    public string cashKey = "cash";

    public delegate void cashUpdated();
    public cashUpdated OnCashUpdated;

    void Awake()
    {
        instance = this;
        totalCash = PlayerPrefs.GetInt(cashKey, 0);
    }

    public void decrementCash(int amount)
    {
        totalCash -= amount;
        PlayerPrefs.SetInt(cashKey, totalCash);
        PlayerPrefs.Save();
        if (OnCashUpdated != null)
        {
            OnCashUpdated();
        }
    }
}
