/*
 * Runs the game without a screen. GameHost is started once, and Execute turns each command line
 * into a GameHost or EngineHost call followed by one engine step. Commands come from standard
 * input, or from the fixed Script when the first read already hits end of input. Game state and
 * the Debug log are printed only on request, through show and log.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Console start: reads one command per line on standard input and prints what the player sees.
/// With no input it plays a short scripted session.
/// </summary>
public static class Program
{
    private const string Help = "Commands: wait <seconds> | click <name> | toggle <name> on|off | tap <style> | up | down | release"
        + " | attack | background | foreground | show | log | help | quit";

    /// <summary>
    /// Replayed only when input ends before any line is read; exceptions thrown here are not
    /// caught, unlike those from typed lines.
    /// </summary>
    private static readonly string[] Script =
    {
        "show", "wait 2", "show", "click Pack1", "show", "tap AttackOnTitans", "click Play", "wait 2", "show",
        "up", "wait 0.3", "release", "wait 1", "show", "down", "wait 0.5", "show", "release", "wait 1",
        "click Pause", "wait 1", "show", "click PauseMenu", "wait 2", "show"
    };

    public static int Main()
    {
        GameHost.Start();
        Console.WriteLine(Help);
        string line = Console.ReadLine();
        if (line == null)
        {
            foreach (var command in Script)
            {
                Console.WriteLine("> " + command);
                Execute(command);
            }
            return 0;
        }

        for (; line != null; line = Console.ReadLine())
        {
            // Checked before Execute, which would treat quit as an unknown word and print the help
            // text.
            if (line.Trim() == "quit")
                break;
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Cannot do that: " + e.Message);
            }
        }
        return 0;
    }

    private static void Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // A missing argument becomes an empty string, so wait with no number makes float.Parse
        // throw.
        string arg = words.Length > 1 ? words[1] : "";
        bool done = true;
        switch (words[0])
        {
            case "wait":
                // Invariant culture parses 0.3 with a dot whatever the machine locale.
                GameHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
                done = GameHost.Click(arg);
                break;
            case "toggle":
                // Anything but a literal third word on, including a missing one, turns the toggle
                // off.
                done = GameHost.SetToggle(arg, words.Length > 2 && words[2] == "on");
                break;
            case "tap":
                // An unknown style name fails the parse, skips TapStyle and leaves done false.
                done = Enum.TryParse(arg, out MapStyle style) && GameHost.TapStyle(style);
                break;
            case "up":
            case "down":
                GameHost.Swipe(words[0] == "up");
                break;
            case "release":
                GameHost.Release();
                break;
            case "attack":
                GameHost.AttackSwipe();
                break;
            case "background":
            case "foreground":
                EngineHost.SetApplicationPause(words[0] == "background");
                break;
            case "show":
                Console.Write(GameHost.Show());
                break;
            case "log":
                foreach (var entry in Debug.Entries) Console.WriteLine(entry);
                // Cleared after printing so each entry is shown only once.
                Debug.Entries.Clear();
                break;
            default:
                // Unknown words keep done true, so no nothing-to-do line follows the help text.
                Console.WriteLine(Help);
                break;
        }
        if (!done)
            Console.WriteLine("Nothing to do: " + line);
        // Every non-empty command, show and unknown ones included, advances the engine by one
        // frame.
        EngineHost.Step(GameHost.FrameTime);
    }
}
