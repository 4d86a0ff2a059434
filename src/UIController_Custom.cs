/*
 * Restores normal time scale and hides the start button when play begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController_Custom : MonoBehaviour
{
    public Button startButton;


    public void startGame()
    {
        Time.timeScale = 1f;
        startButton.gameObject.SetActive(false);
    }
}
