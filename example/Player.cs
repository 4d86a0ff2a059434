/*
 * Turns text commands into actions on the running scene. Run splits a line and dispatches it.
 * Click, Tap and Swipe find an active object by name, act on it through a button handler or Host's
 * pointer, and step Host one frame so the effect lands before the next command. Look reports the
 * active objects as text.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The player's side of the host: pointer and button input on the running scene, and the screen as text.
/// </summary>
public static class Player
{
    /// <summary>The first live object named so, else the first whose name starts so; with T, one holding a T.</summary>
    public static GameObject Find<T>(string name)
    {
        var live = Host.Live().Where(g => g.activeInHierarchy && g.GetComponent<T>() != null).ToList();
        // An exact name wins over a prefix: Find<Button>("Shop") returns Shop rather than
        // ShopBack, while Find<Button>("Ex") has no exact match and returns Exit; null when
        // neither matches.
        return live.FirstOrDefault(g => g.name == name) ?? live.FirstOrDefault(g => g.name.StartsWith(name));
    }

    public static GameObject Find(string name) => Find<Transform>(name);

    public static void Run(string line)
    {
        // At most three parts, so the third keeps the rest of the line: "editor Garage a b" gives
        // words[2] = "a b"; repeated spaces yield no empty words.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click": Click(arg); break;
            case "tap": Tap(arg); break;
            case "swipe": Swipe(arg); break;
            case "link": Find<TextPic>(arg).GetComponent<TextPic>().onHrefClick.Invoke(words[2]); break;
            // Invariant culture, so "0.5" parses with a dot under any system locale.
            case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "editor": Editor(arg, words[2]); break;
            case "look": Console.Write(Look()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("commands: click NAME, tap NAME, swipe NAME, link NAME HREF, wait SECONDS, editor NAME METHOD, look, quit"); break;
        }
    }

    /// <summary>Simulated time, with a millisecond of real time a frame so that network answers can arrive.</summary>
    public static void Wait(float seconds)
    {
        // Half a step of slack stops float drift adding a frame: with a Step of 0.02, Wait(0.1)
        // runs at t = 0 to 0.08, and a t of 0.0999 fails against 0.09; the loop also ends on a
        // quit request.
        for (float t = 0; t < seconds - Host.Step / 2 && !Host.QuitRequested; t += Host.Step)
        {
            Host.Frame1();
            System.Threading.Thread.Sleep(1);
        }
    }

    public static void Click(string name)
    {
        Button button = Find<Button>(name)?.GetComponent<Button>();
        if (!button || !button.interactable) { Console.WriteLine("no button to press: " + name); return; }
        button.onClick.Invoke();
        Host.Frame1();
    }

    static bool Press(string name)
    {
        GameObject target = Find<Collider>(name);
        if (!target) { Console.WriteLine("nothing named " + name); return false; }
        // The pointer goes down over the object's pivot as projected by Camera.main; Tap and Swipe
        // then read that point back from Input.mousePosition.
        Host.SetPointer(Camera.main.WorldToScreenPoint(target.transform.position), true);
        Host.Frame1();
        return true;
    }

    public static void Tap(string name)
    {
        if (!Press(name)) return;
        Host.SetPointer(Input.mousePosition, false);
        Host.Frame1();
    }

    public static void Swipe(string name)
    {
        if (!Press(name)) return;
        for (int i = 0; i < 5; i++)
        {
            // Five steps of 40 pixels up with the button held move 200 pixels, past
            // InputController's default minSwipeDistance of 100.
            Host.SetPointer(Input.mousePosition + new Vector3(0, 40, 0), true);
            Host.Frame1();
        }
        Host.SetPointer(Input.mousePosition, false);
        Host.Frame1();
    }

    /// <summary>Calls a [Button] method as the inspector's button would.</summary>
    public static void Editor(string name, string method)
    {
        foreach (MonoBehaviour c in Find(name).GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Only methods marked with EasyButtons' Button attribute run, with no arguments, on
            // each component that has one.
            if (m != null && m.IsDefined(typeof(EasyButtons.ButtonAttribute))) m.Invoke(c, null);
        }
    }

    public static string Look()
    {
        var screen = new System.Text.StringBuilder();
        var buttons = new System.Collections.Generic.List<string>();
        foreach (GameObject g in Host.Live().Where(g => g.activeInHierarchy))
        {
            Animator a = g.GetComponent<Animator>();
            // A panel counts as shown when it has no Animator, like QuitPanel once activated, or
            // when its init bool is true, as MainScreenPanel starts.
            if (g.name.EndsWith("Panel") && (!a || a.GetBool("init"))) screen.AppendLine("panel " + g.name);
            if (g.GetComponent<Text>() is Text t && t.text != "") screen.AppendLine($"text {g.name}: {t.text}");
            if (g.GetComponent<Button>() is Button b) buttons.Add(g.name + (b.interactable ? "" : " (disabled)"));
            // True bools print by name and nonzero numbers with up to two decimals: 1 prints
            // "speed multiplier=1", 0.456 prints "=0.46".
            string on = a ? string.Join(", ", a.parameters.Where(p => p.Value is bool v ? v : (float)p.Value != 0).Select(p => p.Value is bool ? p.Key : $"{p.Key}={p.Value:0.##}")) : "";
            if (on != "") screen.AppendLine($"animator {g.name}: {on}");
        }
        return screen.AppendLine("buttons: " + string.Join(", ", buttons)).ToString();
    }
}
