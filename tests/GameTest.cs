using System;
using System.Collections.Generic;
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

    protected static string Label(string name) =>
        Show().FirstOrDefault(l => l.StartsWith("label " + name + ": "))?.Substring(name.Length + 8);
}
