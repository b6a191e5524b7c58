// Test helper: each test launches the example afresh in an empty data folder, as a first launch.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Base of the tests: a fresh data folder and a launch through the example's host.</summary>
    public abstract class Launch : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected Launch()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            Host.Start();
        }

        /// <summary>Quits and launches again on the same data, as a player reopening the game.</summary>
        protected static void Relaunch()
        {
            Host.Quit();
            Host.Start();
        }

        /// <summary>Launches and waits until the Game scene is up.</summary>
        protected static void ToTitle()
        {
            Host.Wait(2.5f);
        }

        protected static T Get<T>(string name) where T : Component
        {
            return Host.Find(name).GetComponent<T>();
        }

        public void Dispose()
        {
            Host.Quit();
            Directory.Delete(dataPath, true);
        }
    }
}
