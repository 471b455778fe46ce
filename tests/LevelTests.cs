// The level's jobs: a new night whose clock runs at the difficulty's rate, Continue from a checkpoint, the demo.
using System;
using Example.Scenes;
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelTests
    {
        [Fact]
        public void NewNightClockRunsAtTheDifficultyRateAndShowsOnThePhone()
        {
            // Each test starts from World.Reset so that settings, saves and scene state from other
            // tests cannot leak in.
            World.Reset();
            World.StartNight("Nightmare");
            GameSetting setting = GameManager.GMSelf.gameSetting;
            float startMinutes = setting.GetTotalDuration();

            // At Nightmare's 5 seconds per game minute, 50 seconds of play should add 10 minutes
            // (50 / 5). The lower bound of 9 leaves room for time lost at frame edges.
            EngineHost.Run(50f);

            Assert.Equal(5f, setting.secondsToMinute);
            Assert.InRange(setting.GetTotalDuration() - startMinutes, 9f, 10f);
            // The phone's "Time" label must show the same string as the setting's current time. A
            // clock that advanced without the label being refreshed would fail here.
            Assert.Equal(setting.GetCurrentTime(), World.Find<Text>("Time").text);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void ContinueRestoresTheCheckpointHourAndRespawnPoint()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // Holds W for a second to walk the player forward, then releases it and runs another
            // half second before the pickup is staged.
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(1f);
            Input.SetKey(KeyCode.W, false);
            EngineHost.Run(0.5f);
            // A jade picked up: its voice note, unlocked, goes into the checkpoint
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            // Puts the first jade one unit in front of the camera, so the following left click
            // lands on it.
            JadeManager.jadeManager.GetComponentInChildren<JadePickUp>().transform.position = eyes.position + eyes.forward;
            World.Press(KeyCode.Mouse0);
            // RunUntil returns false on timeout, so the assert fails if the note button never
            // turns active within 10 seconds.
            Assert.True(EngineHost.RunUntil(() => World.Find<PhoneMemoryButtonData>("jade Note").gameObject.activeSelf, 10f));

            // The first doll dropped into the circle: its hour is done and the game saves a checkpoint
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            // Moving the first listed doll onto the first candle's collider counts as a drop into
            // the circle.
            NineSideGramBehaviour circle = UnityEngine.Object.FindObjectOfType<NineSideGramBehaviour>();
            doll.transform.position = circle.Candle[0].candleCollider.transform.position;
            // The checkpoint is detected by loading the save file on each poll until its oldFile
            // flag is true.
            Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>("GameSettingFile").oldFile, 10f));
            float hour = GameManager.GMSelf.gameSetting.GetCurrentHour();
            Vector3 respawn = GameManager.playerObject.transform.position;
            // The first doll ends hour 0, so the hour stored at the checkpoint is 1.
            Assert.Equal(1f, hour);

            // A new run of the program, on the same saved data
            EngineHost.Reset();
            Saver.Reset();
            Steamworks.SteamAPI.Reset();
            // Scenes are registered after the host, saver and Steam resets, and before the menu is
            // loaded into the fresh host.
            GameScenes.RegisterAll();
            World.Load(GameScenes.MainMenu);
            Assert.True(World.Find<Button>("Continue").Press());
            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf != null, 10f));
            // An extra tenth of a second after GameManager appears lets the level's start-up
            // restore run before the checks.
            EngineHost.Run(0.1f);

            Assert.Equal(hour, GameManager.GMSelf.gameSetting.GetCurrentHour());
            // The respawn point is compared with a 0.1-unit tolerance instead of exact equality.
            Assert.True(Vector3.Distance(respawn, GameManager.playerObject.transform.position) < 0.1f);
            // The phone restores its notes and shows the clock at once
            Assert.Equal(GameManager.GMSelf.gameSetting.GetCurrentTime(), World.Find<Text>("Time").text);
            Assert.Equal(0, EngineHost.ErrorCount);
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        [Fact]
        public void DemoStartsItsStoryWithTheFirstCall()
        {
            World.Reset();
            World.Load(GameScenes.MainMenu);
            Assert.True(World.Find<Button>("Play Prequal").Press());
            Assert.True(EngineHost.RunUntil(() => DemoStoryManager.instance != null, 10f));
            PhoneBehaviour phone = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();

            // The opening call must start within 2 seconds of the demo manager existing.
            Assert.True(EngineHost.RunUntil(() => phone.isCallCutscenePlaying(), 2f));
            // The subtitle on screen must be the first line of the manager's English subtitle
            // content.
            Assert.Equal(DemoStoryManager.instance.subtitleContent_EN.subtitles[0].text, NORMELORSubtitleSystem.subSystem.subtitleText.text);
            Assert.Equal(0, EngineHost.ErrorCount);
        }
    }
}
