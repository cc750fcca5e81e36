using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new player in a fresh data folder and boots the game through the host.
public abstract class GameTest
{
    protected readonly string dataPath;

    protected GameTest()
    {
        Engine.Reset(); // the last test's objects save on destroy into its own folder, not this one
        dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "2");
        UserData.cleanCache();
        GameHost.Boot();
    }

    protected static string Run(string command) => GameHost.Run(command);

    protected static List<string> Show() => GameHost.Show();

    protected static bool Shows(string line) => Show().Contains(line);

    // Runs the host as a separate program on this test's data folder, as a player restarting the game.
    protected string RunHost(string commands)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.Environment["PERSISTENT_DATA_PATH"] = dataPath;
        using var p = Process.Start(psi);
        p.StandardInput.Write(commands);
        p.StandardInput.Close();
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    // A player past the tutorial opens StageScene from the menu.
    public static void OpenStages()
    {
        Guider.current.flag.completeGuide = true;
        Run("click startGameBtn");
        Run("wait 1");
    }

    // ...and starts the centred stage at its offered level; returns once play has begun.
    public static MainSceneController StartStage()
    {
        OpenStages();
        Run("click selectBtn");
        while (MainSceneController.current == null || !MainSceneController.current.isGaming) Run("wait 0.1");
        return MainSceneController.current;
    }

    protected static string Label(string name) =>
        Show().FirstOrDefault(l => l.StartsWith("label " + name + ": "))?.Substring(name.Length + 8);
}
