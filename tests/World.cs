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
            EngineHost.Output = TextWriter.Null;
            EngineHost.Trace = false;
            // The last test's objects go first, so that what they save as they go (OnDisable) stays in its folder
            EngineHost.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "yp-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            EngineHost.Reset();
            Saver.Reset();
            Steamworks.SteamAPI.Reset();
            InControl.Gamepad.Reset();
            GameScenes.RegisterAll();
        }

        /// <summary>Loads a scene as the game does and runs its first frames.</summary>
        public static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>Presses and releases a key (or mouse button) as a player does, a frame each.</summary>
        public static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineHost.Frame();
            Input.SetKey(key, false);
            EngineHost.Frame();
        }

        /// <summary>Starts a new game of this difficulty from the menu of a player who finished the prequel and
        /// plays its opening (the sister's call, her phone picked up, gallery then listening mode) until the
        /// night's clock runs.</summary>
        public static void StartNight(string difficulty)
        {
            PlayerPrefs.SetInt("PrequalDone", 1);
            Load(GameScenes.MainMenu);
            Find<UnityEngine.UI.Button>(difficulty).Press();
            EngineHost.Run(30f);
            Press(KeyCode.Mouse0);
            EngineHost.Run(19f);
            Press(KeyCode.Alpha4);
            EngineHost.Run(11f);
            Press(KeyCode.Alpha2);
            EngineHost.Run(8f);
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
