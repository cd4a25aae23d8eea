/*
 * Drives the game from standard input in place of a device: the scenes are registered and "Main
 * Menu" is loaded, then each line becomes a tap, key press, wait, pause or snapshot until input
 * ends or the game quits.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the host's part that Unity would, loads "Main Menu", then reads the player's
/// input from standard input, a line each: tap NAME, key escape, wait SECONDS, pause, resume, show.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int seedAt = Array.IndexOf(args, "--seed");
        // The seed is used only when a value follows --seed; a value that is not an integer makes
        // int.Parse throw before any scene loads.
        if (seedAt >= 0 && seedAt + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
        Scenes.Register();
        Host.LoadFirstScene("Main Menu");
        Host.RunFrames(2);
        string line;
        // Application.Quit sets Host.QuitRequested, so a quit inside the game ends the loop even
        // with input left.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Splitting at most once keeps a tap target with spaces, such as "One Player", whole
            // in rest.
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap":
                    if (!Host.Tap(rest)) Console.WriteLine("(" + rest + " is not there to tap now)");
                    Host.RunFrames(1);
                    break;
                case "key":
                    if (rest == "escape") Host.PressKey(KeyCode.Escape);
                    break;
                case "wait":
                    // The invariant culture reads "0.5" the same on every machine; text that is
                    // not a number throws.
                    Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "pause":
                case "resume":
                    Host.Pause(words[0] == "pause");
                    Host.RunFrames(1);
                    break;
                case "show":
                    Console.Write(Host.Show());
                    break;
                default:
                    Console.WriteLine("(unknown input; use tap NAME, key escape, wait SECONDS, pause, resume, show)");
                    break;
            }
        }
        if (Host.QuitRequested) Console.WriteLine("(the game quit)");
        return 0;
    }
}
