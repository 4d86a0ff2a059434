using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program as the example starts it: fresh saved data (or the folder given), boot
/// scene, consent, then the game scene.
/// </summary>
public class Game : IDisposable
{
    public readonly string Dir;

    public Game(bool tutorialDone = true, bool consent = true, string dir = null, Action prefs = null)
    {
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "crossing-" + Guid.NewGuid().ToString("N"));
        Host.Output = _ => { };
        Host.Reset(Dir);
        if (tutorialDone) PlayerPrefs.SetString("tutorial", "completed");
        prefs?.Invoke();
        Scenes.Register();
        Host.LoadScene("boot");
        Host.Frame1();
        Player.Click(consent ? "Accept" : "Decline");
        Wait(2.1f);
    }

    public static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    public static GameObject Find(string name) => Player.Find(name);
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static bool Init(string animator) => Find(animator).GetComponent<Animator>().GetBool("init");
    public static int Count(string name) => Host.Live().Count(g => g.name == name);
    public static bool Logged(string text) => Host.Log.Any(l => l.Contains(text));
    public static void Wait(float seconds) => Host.Advance(seconds);
    public static void Click(string name) => Player.Click(name);

    /// <summary>Plays until the condition holds, at most the given seconds; with network, a frame takes two milliseconds of real time.</summary>
    public static bool WaitFor(Func<bool> condition, float seconds = 40, bool network = false)
    {
        for (float t = 0; t < seconds && !condition(); t += Host.Step)
        {
            Host.Frame1();
            if (network) System.Threading.Thread.Sleep(2);
        }
        return condition();
    }

    public void Dispose()
    {
        Host.Reset(Dir);
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }
}
