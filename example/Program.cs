// The start: runs the game on the engine stand-in in real time and turns typed commands into a player's input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using RalteRix.Managers;
using UnityEngine;

static class Program
{
    const string Help = "commands: click|down|up|tap <path>, joy up|down|left|right|off, key escape, slider <path> <value>, "
        + "type <path> <text>, wait <seconds>, net on|off, platform android, texts, map, quit";

    static readonly Dictionary<string, char> Letters = new Dictionary<string, char>
    {
        { "Player", 'H' }, { "Soil", '.' }, { "Marble", '#' }, { "Stone", 'O' }, { "Diamond", 'D' }, { "MagicStone", 'M' },
        { "GuideCard", 'G' }, { "Prop", 'R' }, { "Buff", 'B' }, { "Enemy", 'V' }, { "Enemy2", 'W' },
    };

    static int Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Console.WriteLine(Help);
        EngineHost.Start();
        int waitFrames = 0;
        while (!EngineHost.QuitRequested)
        {
            string line;
            while (waitFrames == 0 && !EngineHost.QuitRequested && lines.TryTake(out line))
                waitFrames = Run(line.Trim());
            if (waitFrames == 0 && lines.IsCompleted) break;
            EngineHost.Step();
            if (waitFrames > 0) waitFrames--;
            Thread.Sleep(TimeSpan.FromSeconds(EngineHost.DeltaTime));
        }
        EngineHost.Quit();
        return 0;
    }

    // Runs one command; returns how many frames to run before the next one.
    static int Run(string line)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return 0;
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "click": Report(EngineHost.Click(arg)); break;
            case "down": Report(EngineHost.PointerDown(arg)); break;
            case "up": Report(EngineHost.PointerUp(arg)); break;
            case "tap": Report(EngineHost.PointerClick(arg)); break;
            case "joy": Report(Joy(arg)); break;
            case "key": EngineHost.PressKey(KeyCode.Escape); break;
            case "slider": Report(EngineHost.SetSlider(Before(arg), float.Parse(After(arg), CultureInfo.InvariantCulture))); break;
            case "type": Report(EngineHost.TypeText(Before(arg), After(arg))); break;
            case "wait": return (int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / EngineHost.DeltaTime);
            case "net": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "platform": Application.platform = arg == "android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; break;
            case "texts":
                foreach (var t in EngineHost.Texts()) Console.WriteLine(t.Key + ": " + t.Value);
                break;
            case "map": Console.Write(Map()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine(Help); break;
        }
        return 0;
    }

    static bool Joy(string direction)
    {
        switch (direction)
        {
            case "up": return EngineHost.Joystick(0, 1);
            case "down": return EngineHost.Joystick(0, -1);
            case "left": return EngineHost.Joystick(-1, 0);
            case "right": return EngineHost.Joystick(1, 0);
            default: EngineHost.ReleaseJoystick(); return true;
        }
    }

    static string Before(string arg) { int i = arg.IndexOf(' '); return i < 0 ? arg : arg.Substring(0, i); }

    static string After(string arg) { int i = arg.IndexOf(' '); return i < 0 ? "" : arg.Substring(i + 1); }

    static void Report(bool done) { Console.WriteLine(done ? "ok" : "not there, inactive or not usable"); }

    // The level grid, a letter per piece by its tag.
    static string Map()
    {
        LevelManager level = LevelManager.GetInstance();
        if (level == null) return "no level\n";
        var sb = new StringBuilder();
        for (int i = 0; i < level.m_Maps.GetLength(0); i++)
        {
            for (int j = 0; j < level.m_Maps.GetLength(1); j++)
            {
                GameObject g = level.m_Maps[i, j];
                char c;
                sb.Append(g == null ? ' ' : Letters.TryGetValue(g.tag, out c) ? c : '?');
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }
}
