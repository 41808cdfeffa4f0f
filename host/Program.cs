// The console host: the example that does the host's part. It loads MainScene, runs frames in real time and
// turns standard-input commands into the player's fingers (UnityEngine.StandIn.Player). Answers go to standard
// output; engine and SDK logs (Debug.*) go to standard error.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine.StandIn;

/// <summary>
/// Every command line comes only from stdin; `--prefs FILE`, the single accepted argument, sets
/// where saved values live.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Printed after every rejected line; it lists the verbs the switch below accepts.
    /// </summary>
    private const string Usage =
        "commands: wait S | press NAME | hold NAME S | tap | flick up|down | set NAME VALUE | pause | resume | screen | quit";

    private static readonly Stopwatch Clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock reading in seconds when the last frame ran; RealTimeFrame measures each frame's dt
    /// from it and ResetFrameClock moves it forward.
    /// </summary>
    private static double s_LastFrame;

    private static int Main(string[] args)
    {
        var prefs = "prefs.json";
        // Any argument other than --prefs FILE, or --prefs with nothing after it, prints usage and
        // exits with code 2.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else { Console.Error.WriteLine("usage: dotnet run --project host [-- --prefs FILE]"); return 2; }
        }

        Player.PrefsFile = Path.GetFullPath(prefs);
        MainScene.Register();
        Player.LoadScene("MainScene");

        var lines = new ConcurrentQueue<string>();
        var endOfInput = false;
        // Standard input is read on a background thread so the frame loop never blocks on
        // ReadLine; the flag is set only after the last line is queued.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Enqueue(line);
            Volatile.Write(ref endOfInput, true);
        }) { IsBackground = true, Name = "stdin" };
        reader.Start();

        // Measuring from here keeps scene loading out of the first frame's dt.
        s_LastFrame = Clock.Elapsed.TotalSeconds;
        double busyUntil = 0;          // a wait or hold in progress: keep running frames until then
        string holding = null;         // the object being held, released when busyUntil passes
        // Each turn runs one frame, then takes at most one command; while busyUntil lies ahead no
        // command is taken, so wait and hold keep frames running.
        while (true)
        {
            RealTimeFrame();
            var now = Clock.Elapsed.TotalSeconds;
            if (now < busyUntil) continue;
            if (holding != null)
            {
                Player.Up();
                Console.Out.WriteLine($"> hold {holding}: released");
                holding = null;
            }
            if (!lines.TryDequeue(out var command))
            {
                // Because the flag is written after the final enqueue, a true flag plus an empty
                // queue means every line has been handled.
                if (Volatile.Read(ref endOfInput) && lines.IsEmpty) break;
                continue;
            }
            // Splits into the verb and the rest kept whole, so names may hold spaces: "hold Big
            // Button 2" gives "hold" and "Big Button 2"; lines starting with # are skipped.
            var parts = command.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            // Every case has a guard, so a known verb with bad arguments, such as "wait -1" or
            // "tap now", falls to default and prints usage.
            switch (verb)
            {
                case "wait" when TryNumber(rest, out var seconds):
                    // Wait sets a deadline rather than sleeping, so frames keep running until it
                    // passes.
                    busyUntil = Clock.Elapsed.TotalSeconds + seconds;
                    Console.Out.WriteLine($"> wait {rest}");
                    break;
                case "press" when rest.Length > 0:
                    Console.Out.WriteLine($"> press {rest}: {(Player.Press(rest) ? "ok" : "not found or not pressable")}");
                    ResetFrameClock();
                    break;
                // The last space-separated token is the time: "hold Upgrade Button 1.5" presses
                // "Upgrade Button", and the loop above releases it 1.5 s later.
                case "hold" when SplitLast(rest, out var name, out var holdSeconds):
                    if (Player.Down(name))
                    {
                        holding = name;
                        busyUntil = Clock.Elapsed.TotalSeconds + holdSeconds;
                        Console.Out.WriteLine($"> hold {name} {holdSeconds.ToString(CultureInfo.InvariantCulture)}: ok");
                    }
                    else Console.Out.WriteLine($"> hold {name}: not found or not pressable");
                    break;
                case "tap" when rest.Length == 0:
                    Player.Tap();
                    ResetFrameClock();
                    Console.Out.WriteLine("> tap: ok");
                    break;
                case "flick" when rest == "up" || rest == "down":
                    Player.Flick(rest == "up");
                    ResetFrameClock();
                    Console.Out.WriteLine($"> flick {rest}: ok");
                    break;
                case "set" when rest.Contains(' '):
                    // Splits at the first space, so the target cannot hold a space but the value
                    // can: "set Speed 2 fast" gives target "Speed" and value "2 fast".
                    var target = rest.Substring(0, rest.IndexOf(' '));
                    var value = rest.Substring(target.Length + 1).Trim();
                    Console.Out.WriteLine($"> set {target} {value}: {(Player.Set(target, value) ? "ok" : "not found or not settable")}");
                    break;
                case "pause" when rest.Length == 0:
                    Player.Pause();
                    Console.Out.WriteLine("> pause: ok");
                    break;
                case "resume" when rest.Length == 0:
                    Player.Resume();
                    ResetFrameClock();
                    Console.Out.WriteLine("> resume: ok");
                    break;
                case "screen" when rest.Length == 0:
                    foreach (var line in Player.Screen()) Console.Out.WriteLine(line);
                    Console.Out.WriteLine("--");
                    break;
                case "quit" when rest.Length == 0:
                    Player.Quit();
                    Console.Out.WriteLine("> quit: ok");
                    // Returns at once with code 0; the end-of-input message below is never
                    // printed.
                    return 0;
                default:
                    Console.Out.WriteLine($"> {command.Trim()}: unknown command; {Usage}");
                    break;
            }
        }
        Player.Quit();
        Console.Out.WriteLine("> end of input: quit");
        return 0;
    }

    /// <summary>One frame of the real time elapsed since the last one (at most 0.1 s), paced to about 60 a second.</summary>
    private static void RealTimeFrame()
    {
        var now = Clock.Elapsed.TotalSeconds;
        var wait = s_LastFrame + Player.FrameTime - now;
        if (wait > 0) { Thread.Sleep(TimeSpan.FromSeconds(wait)); now = Clock.Elapsed.TotalSeconds; }
        // A 0.5 s stall still advances only 0.1 s; s_LastFrame moves on even while paused, so
        // resuming brings no catch-up jump.
        var dt = (float)Math.Min(now - s_LastFrame, 0.1);
        s_LastFrame = now;
        if (!Player.IsPaused) Player.Frame(dt);
    }

    /// <summary>After commands that step frames themselves, real-time frames count from now.</summary>
    private static void ResetFrameClock() => s_LastFrame = Clock.Elapsed.TotalSeconds;

    /// <summary>
    /// Invariant culture makes "1.5" parse the same everywhere; negative values are rejected.
    /// </summary>
    private static bool TryNumber(string s, out double value) =>
        double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0;

    private static bool SplitLast(string s, out string name, out double seconds)
    {
        // No space, or one only at the start, gives false with an empty name.
        var i = s.LastIndexOf(' ');
        name = i > 0 ? s.Substring(0, i).Trim() : "";
        seconds = 0;
        return i > 0 && TryNumber(s.Substring(i + 1), out seconds);
    }
}
