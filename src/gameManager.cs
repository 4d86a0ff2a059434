/*
 * Holds the run state behind a single static instance and raises OnGameStarted or OnGameOver as
 * that state changes. A false call to startGame first lets scoresController and UIController
 * react, swapping the gameplay screen for the game-over screen, and only then raises OnGameOver.
 * ReviveGame resumes play by setting the flags without raising any event.
 */
using UnityEngine;

public class gameManager : MonoBehaviour
{
    public static gameManager instance;

    public bool gameStarted;
    public bool gameOver;

    public delegate void gameState();
    public gameState OnGameStarted, OnGameOver;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// true starts a run; false is the crash path and ends it once, however many cars crashed.
    /// </summary>
    public void startGame(bool value)
    {
        if (value)
        {
            gameStarted = true;
            gameOver = false;
            if (OnGameStarted != null)
            {
                OnGameStarted();
            }
        }
        else if (!gameOver)
        {
            gameStarted = false;
            gameOver = true;
            scoresController.instance.OnGameOver();
            UIController.instance.fadeGameplayScreen(false);
            UIController.instance.fadeGameoverScreen(true);
            if (OnGameOver != null)
            {
                OnGameOver();
            }
        }
    }

    public void ReviveGame()
    {
        gameStarted = true;
        gameOver = false;
    }
}
