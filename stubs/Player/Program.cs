// Stand-in for the Unity player (the host program, not rebuilt): it instantiates the boot prefab as
// the first scene, runs frames, and takes typed lines from the keyboard or piped input:
//   wait SECONDS | click NAME-OR-PATH | hold NAME-OR-PATH SECONDS | key KEYCODE | drag X1 Y1 X2 Y2 | show
//   | pause | resume | quit
// Any other line goes to the game's tester console, TestCommandLine.CommandLine.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const string BootPrefab = "Assets/GameData/Prefabs/GameStart.prefab";

    public static void Main()
    {
        EngineHost.Boot(BootPrefab);
        EngineHost.RunFrames(1);
        string line;
        while (!EngineHost.Quitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "wait":
                    EngineHost.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!EngineHost.Click(rest))
                    {
                        Console.WriteLine("player: nothing to click at " + rest);
                    }
                    break;
                case "hold":
                    if (!EngineHost.Hold(rest.Substring(0, rest.LastIndexOf(' ')).Trim(), float.Parse(words[^1], CultureInfo.InvariantCulture)))
                    {
                        Console.WriteLine("player: nothing to hold at " + rest);
                    }
                    break;
                case "key":
                    if (!EngineHost.Key(rest))
                    {
                        Console.WriteLine("player: no key " + rest);
                    }
                    break;
                case "drag":
                    float[] p = Array.ConvertAll(words[1..], w => float.Parse(w, CultureInfo.InvariantCulture));
                    EngineHost.Drag(p[0], p[1], p[2], p[3]);
                    break;
                case "show":
                    Console.Write(EngineHost.Show());
                    break;
                case "pause":
                    EngineHost.Pause();
                    break;
                case "resume":
                    EngineHost.Resume();
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine(TesterConsole(line));
                    break;
            }
        }
        EngineHost.Quit();
    }

    // As the engine does, an exception thrown by a command is printed and the game goes on.
    static string TesterConsole(string line)
    {
        try
        {
            return Singleton<TestCommandLine>.Instance.CommandLine(line) ? "console: took " + line : "console: not taken: " + line;
        }
        catch (Exception e)
        {
            return $"Exception: {e.GetType().FullName}: {e.Message}";
        }
    }
}
