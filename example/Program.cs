using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. Loads the boot scene, then plays the commands read from standard input.
/// Saved data goes to the folder given as the first argument ("save" by default).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Reset(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        Scenes.Register();
        Host.LoadScene("boot");
        Host.Frame1();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try { Player.Run(line); }
            catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
        }
        Application.Quit();
        Environment.Exit(0);
    }
}
