/*
 * Gives tests two ways to drive the game. Play starts the host as a separate dotnet process, feeds
 * it a command script on standard input and keeps its whole standard output. World loads the Main
 * scene inside the test process and steps frames by hand. Test parallelization is turned off for
 * the assembly because World works on static game state and changes the process's current
 * directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game as its own process: commands separated by ';', in a working directory of its own for the prefs.</summary>
class Play
{
    /// <summary>
    /// Made once per Play, so repeated Run calls share the prefs file kept here.
    /// </summary>
    public readonly string Dir = Directory.CreateTempSubdirectory("play").FullName;
    public string Output;

    public Play Run(string commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            WorkingDirectory = Dir, RedirectStandardInput = true, RedirectStandardOutput = true,
        };
        using Process p = Process.Start(start);
        // Each command becomes one input line; closing input marks the end of the script before
        // the output is read to its end.
        p.StandardInput.Write(string.Join("\n", commands.Split(';')) + "\n");
        p.StandardInput.Close();
        Output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // Any exception text in the output fails the test at once.
        Assert.DoesNotContain("Exception", Output);
        return this;
    }

    /// <summary>
    /// Prefix match on each line. Line takes the last match, so a later show wins, and it throws
    /// when nothing matches.
    /// </summary>
    public string[] Lines(string start) { return Output.Split('\n').Where(l => l.StartsWith(start)).ToArray(); }
    public string[] Statuses { get { return Lines("[screen"); } }
    public string Last { get { return Statuses.Last(); } }
    public string Line(string start) { return Lines(start).Last(); }

    public string Prefs { get { return Path.Combine(Dir, "playerprefs.txt"); } }
}

/// <summary>The Main scene in this process, for rules that need the game's state at hand.</summary>
static class World
{
    static bool registered;

    /// <summary>Loads the scene and lets it start the level, as Retry does.</summary>
    public static void Start(int level)
    {
        // The directory change and scene registration happen once per process.
        if (!registered)
        {
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("world").FullName);
            Engine.RegisterScene("Main", MainScene.Build);
            registered = true;
        }
        // Static settings survive from earlier tests, so normal time scale and auto start are set
        // again before every load.
        Time.timeScale = 1;
        MenuManager.autoStart = true;
        Game.level = level;
        Engine.Load("Main");
        // A quarter second, 15 frames, lets the scene start the level.
        Run(0.25f);
    }

    public static void Run(float seconds)
    {
        // Fixed 1/60 s steps with the count rounded: 0.1 s gives 6 frames, and 1/60 gives exactly
        // one.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame(1 / 60f);
    }

    public static string Capture(Action action)
    {
        TextWriter old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The console is restored even when the action throws.
        try { action(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    public static GameObject Spawn(Spawner spawner, Vector3 at)
    {
        Spawnable s = spawner.Spawn();
        s.transform.position = at;
        return s.gameObject;
    }
}
