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
            // A new folder for each test, so no save from an earlier test is loaded.
            string folder = Path.Combine(Path.GetTempPath(), "yp-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            // This reset comes after the data path is set, so the fresh engine saves to the new
            // folder.
            EngineHost.Reset();
            // The same draws every run (the house's candles and pick-ups, the spirits' places), so that a test plays
            // the same every time
            UnityEngine.Random.InitState(0);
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
            // Down for one frame and up the next, so key-down and key-up are each seen once.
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
            // Alpha4 and then Alpha2 pick gallery and then listening mode, in the summary's order.
            Press(KeyCode.Alpha4);
            EngineHost.Run(11f);
            Press(KeyCode.Alpha2);
            EngineHost.Run(8f);
        }

        /// <summary>Continues, from the menu, a night saved at the last hour: the checkpoint the game saves when the
        /// first doll is in the circle, its clock and circle moved on to eight dolls. The director is paused.</summary>
        public static void ContinueAtTheLastHour()
        {
            StartNight("Nightmare");
            ItemSpawnManagerScript.instance.itemFindList[0].transform.position = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform.position;
            // The test waits for the checkpoint (oldFile set) before editing it, or the game's own
            // save would overwrite the edits.
            Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>("GameSettingFile").oldFile, 10f));
            GameSetting checkpoint = Saver.Load<GameSetting>("GameSettingFile");
            // The clock is moved to eight o'clock and the circle to 8 candles, and both are saved
            // back before Continue loads them.
            checkpoint.UpdateCurrentTime(8f, 0f);
            Saver.Save(checkpoint, "GameSettingFile");
            Saver.Save(new NineSideGramsData { currentCandleNo = 8 }, "9SideGramData");
            Load(GameScenes.MainMenu);
            Assert.True(Find<UnityEngine.UI.Button>("Continue").Press());
            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf != null, 10f));
            EngineHost.Frame();
            // Paused once the level is up, so no spirit is sent while a test sets things up.
            GameManager.pauseDirector = true;
        }

        /// <summary>The ninth doll dropped into the circle: its end light brings out the sister, who runs off to hide
        /// while the player is away; he comes up behind her filming with the phone and taps free of her.</summary>
        public static HideAndSeekSpiritBehaviour SaveTheSister()
        {
            GameManager gm = GameManager.GMSelf;
            ItemSpawnManagerScript.instance.itemFindList[8].transform.position = gm.nineSideGram.Candle[8].candleCollider.transform.position;
            HideAndSeekSpiritBehaviour sister = gm.pool_HideAndSeek.GetComponent<HideNSeekPoolScript>().HideNSeekSprit.GetComponent<HideAndSeekSpiritBehaviour>();
            Assert.True(EngineHost.RunUntil(() => sister.gameObject.activeInHierarchy, 10f));
            // The player is sent well away from the sister, and the test waits for her idle state.
            GameManager.playerObject.transform.position = new Vector3(0f, 0f, -20f);
            // HNSState is private and is read by reflection. Renaming it makes GetField return
            // null and fails every caller.
            System.Reflection.FieldInfo state = typeof(HideAndSeekSpiritBehaviour).GetField("HNSState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.True(EngineHost.RunUntil(() => HideAndSeekSpiritBehaviour.HideAndSeekState.IDLE.Equals(state.GetValue(sister)), 20f));
            // Mouse1 stays held through the taps and is let go after them.
            Input.SetKey(KeyCode.Mouse1, true);
            EngineHost.Frame();
            // Half a unit behind her, facing her back.
            GameManager.playerObject.transform.position = sister.transform.position - sister.transform.forward * 0.5f;
            Assert.True(EngineHost.RunUntil(() => Find<Transform>("Push To Escape").gameObject.activeSelf, 1f));
            // One press for each tap the sister requires.
            for (int i = 0; i < sister.GetComponent<SpiritSpecialBehaviour.ActionTappingScript>().tapsRequired; i++)
            {
                Press(KeyCode.Mouse0);
            }
            Input.SetKey(KeyCode.Mouse1, false);
            EngineHost.Frame();
            return sister;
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
            // Names must match exactly; the first match is returned.
            throw new InvalidOperationException("no " + typeof(T).Name + " named " + name);
        }
    }
}
