// Test helper: every test starts from a reset engine, a fresh data folder and the host's registered scenes.
using System;
using System.IO;
using Example.Scenes;
using SaveGameFree;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class World
    {
        public static void Reset()
        {
            string folder = Path.Combine(Path.GetTempPath(), "yp-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            EngineHost.Output = TextWriter.Null;
            EngineHost.Trace = false;
            EngineHost.Reset();
            Saver.Reset();
            Steamworks.SteamAPI.Reset();
            GameScenes.RegisterAll();
        }

        /// <summary>Loads a scene as the game does and runs its first frames.</summary>
        public static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        public static T Find<T>(string name) where T : Component
        {
            foreach (T c in EngineHost.AllComponents<T>())
            {
                if (c.name == name)
                {
                    return c;
                }
            }
            throw new InvalidOperationException("no " + typeof(T).Name + " named " + name);
        }
    }
}
