// The night's jobs: the hour's doll on the ritual's candle, the one-hour deadline and its killer, the defeat screen and the retry from the checkpoint, the sister found and the escape.
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test begins with World.Reset(), so no night, save or setting carries over from one
    /// test to the next.
    /// </summary>
    public class NightTests
    {
        /// <summary>
        /// Save file names read back with Saver.Load. They must match the names the game saves
        /// under, or the checkpoint checks read nothing.
        /// </summary>
        const string GameSettingFile = "GameSettingFile";
        const string CircleFile = "9SideGramData";
        // A game minute for tests that wait out whole hours: an hour passes in a few seconds
        const float FastMinute = 0.05f;

        [Fact]
        public void RightDollOnTheCandleAdvancesTheHourAndSavesACheckpoint()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            float hour = gm.gameSetting.GetCurrentHour();
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];

            Drop(doll, 0);

            // Hours move in whole steps, so comparing floats exactly with hour + 1f is reliable
            // here.
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentHour() == hour + 1f, 2f));
            // A new hour starts from minute 0, so its deadline is a full hour away.
            Assert.Equal(0f, gm.gameSetting.GetCurrentMinute());
            // oldFile turns true only once the checkpoint is written. Waiting for it keeps the
            // reads below from seeing an earlier file.
            Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>(GameSettingFile).oldFile, 10f));
            GameSetting saved = Saver.Load<GameSetting>(GameSettingFile);
            Assert.Equal(hour + 1f, saved.GetCurrentHour());
            Assert.True(Vector3.Distance(GameManager.playerObject.transform.position, saved.GetRespawnPosition()) < 0.1f);
            // Candle 0 taken, so the circle's next candle number is 1.
            Assert.Equal(1, Saver.Load<NineSideGramsData>(CircleFile).currentCandleNo);
            // The doll stays in the circle: it can no longer be picked up
            Assert.False(doll.GetComponent<AssetTag>());
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void WrongDollOnTheCandleIsThrownOffAndTheHourStays()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            float hour = gm.gameSetting.GetCurrentHour();
            GameObject nextDoll = ItemSpawnManagerScript.instance.itemFindList[1];

            // The next hour's doll is dropped on the current hour's candle.
            Drop(nextDoll, 0);
            // The second gives the candle time to react before the checks that nothing moved.
            EngineHost.Run(1f);

            Assert.Equal(hour, gm.gameSetting.GetCurrentHour());
            Assert.NotNull(nextDoll.GetComponent<ExplodeScript>());
            Assert.Equal(0, Saver.Load<NineSideGramsData>(CircleFile).currentCandleNo);
            // No checkpoint is written for a wrong doll.
            Assert.False(Saver.Load<GameSetting>(GameSettingFile).oldFile);
            // The candle still takes the hour's own doll
            Drop(ItemSpawnManagerScript.instance.itemFindList[0], 0);
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentHour() == hour + 1f, 2f));
        }

        [Fact]
        public void HourRunsOutAndThePhoneAlarmCallsTheKiller()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            // At 0.05 s a game minute, an hour takes about 3 s, well inside the 10 s waits below.
            gm.gameSetting.secondsToMinute = FastMinute;
            GameObject callPanel = World.Find<Animator>("CallPanel").gameObject;
            OverTimeSpiritManager.OvertimeDetails killer = gm.overtimeKillerSpiritManager.awakening;

            // This relies on the minute reading exactly 59 on some frame.
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentMinute() == 59f, 10f));
            Assert.False(callPanel.activeSelf);
            // The alarm must come within a second of minute 59, that is, as the hour runs out.
            Assert.True(EngineHost.RunUntil(() => callPanel.activeSelf, 1f));
            // The night starts at hour 0, so an hour run out without a doll reads 1 when the alarm
            // rings.
            Assert.Equal(1f, gm.gameSetting.GetCurrentHour());
            float alarmAt = Time.time;
            Assert.False(killer.overtimSpirit.activeSelf);

            // After the alarm's message the killer stands behind the player, screams and kills (its clip's events)
            Assert.True(EngineHost.RunUntil(() => killer.overtimSpirit.activeSelf, 10f));
            // The killer shows once the alarm message clip has played. The margins (0.05 s early,
            // 0.1 s late) allow for frame steps.
            Assert.InRange(Time.time - alarmAt, gm.phoneObject.deadAlarmMessageClip.length - 0.05f, gm.phoneObject.deadAlarmMessageClip.length + 0.1f);
            Transform player = GameManager.playerObject.transform;
            // The spot is 1 m up and distanceWithPlayer behind the player's facing. With distance
            // 1.5 and the player at the origin facing +z, that is (0, 1, -1.5).
            Vector3 behind = player.position + Vector3.up - player.forward * killer.distanceWithPlayer;
            Assert.True(Vector3.Distance(behind, killer.overtimSpirit.transform.position) < 0.01f);
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.playerGetCatch, 2f));
            Assert.True(EngineHost.RunUntil(() => GameManager.playerSS.playerDead, 5f));
            // The catch flag is cleared once the player is dead.
            Assert.False(GameManager.playerBehaviourScript.playerGetCatch);
            Assert.False(GameManager.fpsController.enabled);
        }

        [Fact]
        public void DeadlineCountsFromTheStartOfTheHourTheDollBegins()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            gm.gameSetting.secondsToMinute = FastMinute;
            GameObject callPanel = World.Find<Animator>("CallPanel").gameObject;

            // The first doll dropped half-way through its hour: the next hour starts at once, and runs its full hour
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentMinute() >= 30f, 10f));
            // The doll goes down with about half the hour left. The next hour must still run a
            // full 60 minutes from here.
            Drop(ItemSpawnManagerScript.instance.itemFindList[0], 0);
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentHour() == 1f, 1f));
            Assert.Equal(0f, gm.gameSetting.GetCurrentMinute());
            // If the deadline counted from the night's start, the alarm would ring near minute 30
            // and fail this wait.
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentMinute() == 59f, 10f));
            Assert.False(callPanel.activeSelf);
            Assert.True(EngineHost.RunUntil(() => callPanel.activeSelf, 1f));
            // The alarm rings as hour 1 runs out, so the clock reads 2.
            Assert.Equal(2f, gm.gameSetting.GetCurrentHour());
        }

        [Fact]
        public void DyingShowsTheDefeatScreenWhoseRetryBeforeAnyCheckpointStartsTheNightAgain()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            // The dead room's special sound set to play at every death (its chance at its maximum)
            DeadRoomControlScript deadRoom = World.Find<DeadRoomControlScript>("Dead Room");
            deadRoom.specialDeadSoundPlayChance = 100;

            DieAtTheDeadline(gm);

            Assert.True(gm.defeatUI.activeSelf);
            Assert.True(gm.defeatCamera.activeSelf);
            Assert.True(deadRoom.GetComponent<AudioSource>().isPlaying);
            Assert.False(GameManager.playerObject.activeSelf);
            // The cursor must show so the Retry button can be clicked.
            Assert.True(Cursor.visible);
            Assert.True(World.Find<Button>("Retry").IsActive());

            // Retried before any checkpoint: the night starts again, with the player's full bravery
            float fullBravery = GameManager.playerSS.braveryData.maxBravery;
            Assert.True(World.Find<Button>("Retry").Press());
            // The retry takes effect within one frame.
            EngineHost.Frame();
            Assert.True(GameManager.playerObject.activeSelf);
            // No checkpoint exists yet, so the night goes back to hour 0.
            Assert.Equal(0f, gm.gameSetting.GetCurrentHour());
            Assert.Equal(fullBravery, GameManager.playerSS.braveryData.maxBravery);
        }

        [Fact]
        public void RetryFromTheDefeatScreenRestoresTheCheckpoint()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            // A jade picked up unlocks its voice note, with the phone out of memory mode (its UI hidden)
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            JadeManager.jadeManager.GetComponentInChildren<JadePickUp>().transform.position = eyes.position + eyes.forward;
            World.Press(KeyCode.Mouse0);
            Assert.True(EngineHost.RunUntil(() => World.Find<PhoneMemoryButtonData>("jade Note").gameObject.activeSelf, 10f));
            // The checkpoint below is taken with the phone outside memory mode.
            Assert.NotEqual(PlayerBehaviorScript.PhoneModeStat.Phone_Memory, GameManager.playerBehaviourScript.phoneModeStat);
            Drop(ItemSpawnManagerScript.instance.itemFindList[0], 0);
            Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>(GameSettingFile).oldFile, 10f));
            GameSetting saved = Saver.Load<GameSetting>(GameSettingFile);
            // After the checkpoint the player walks off carrying the next doll
            GameObject nextDoll = ItemSpawnManagerScript.instance.itemFindList[1];
            // Taken before the doll is carried off. The retry must put it back here.
            Vector3 dollPlace = nextDoll.transform.position;
            // A 4 m step away, so a respawn at the checkpoint is measurable.
            GameManager.playerObject.transform.position += new Vector3(4f, 0f, 0f);
            nextDoll.transform.position = GameManager.playerObject.transform.position + Vector3.up;
            DieAtTheDeadline(gm);

            Assert.True(World.Find<Button>("Retry").Press());
            EngineHost.Frame();

            Assert.False(gm.defeatUI.activeSelf);
            Assert.True(GameManager.playerObject.activeSelf);
            Assert.False(GameManager.playerSS.playerDead);
            Assert.True(Vector3.Distance(saved.GetRespawnPosition(), GameManager.playerObject.transform.position) < 0.1f);
            Assert.Equal(saved.GetCurrentHour(), gm.gameSetting.GetCurrentHour());
            Assert.Equal(0f, gm.gameSetting.GetCurrentMinute());
            // Items moved after the checkpoint go back to their saved place.
            Assert.True(Vector3.Distance(dollPlace, nextDoll.transform.position) < 0.1f);
            Assert.False(gm.overtimeKillerSpiritManager.awakening.overtimSpirit.activeSelf);
            // The night goes on: the player walks again
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(1f);
            Input.SetKey(KeyCode.W, false);
            // More than 1 m in one second of W shows movement came back after the retry.
            Assert.True(Vector3.Distance(saved.GetRespawnPosition(), GameManager.playerObject.transform.position) > 1f);
            Assert.Equal(0, EngineHost.ErrorCount);
            // Errors and exceptions are counted apart, so both are checked.
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        [Fact]
        public void NinthDollBringsOutTheSisterWhoseSavingLetsThePlayerEscape()
        {
            World.Reset();
            // A fixed seed gives the same random draws on every run.
            UnityEngine.Random.InitState(9);
            World.ContinueAtTheLastHour();
            GameManager gm = GameManager.GMSelf;
            Assert.Equal(8f, gm.gameSetting.GetCurrentHour());
            HideAndSeekSpiritBehaviour sister = gm.pool_HideAndSeek.GetComponent<HideNSeekPoolScript>().HideNSeekSprit.GetComponent<HideAndSeekSpiritBehaviour>();

            // The ninth doll: the circle's end light plays with the phone's camera forced on and no running; the
            // sister comes out in it, and at its end camera and running are the player's again
            Drop(ItemSpawnManagerScript.instance.itemFindList[8], 8);
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera, 8f));
            // A multiplier of 1 means running adds nothing while the light plays.
            Assert.Equal(1f, GameManager.fpsController.movementSettings.RunMultiplier);
            Assert.False(gm.pool_HideAndSeek.activeSelf);
            Assert.True(EngineHost.RunUntil(() => sister.gameObject.activeInHierarchy, 5f));
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera, 5f));
            Assert.True(GameManager.fpsController.movementSettings.RunMultiplier > 1f);

            // Found and tapped free of while filmed: the escape opens, and she is carried out
            World.SaveTheSister();
            Assert.True(gm.teleport_Gameobject.activeSelf);
            Assert.True(gm.endGameFireObject.activeSelf);
            Assert.True(EngineHost.RunUntil(() => gm.sisterSavedObject.activeSelf, 10f));
            // Parented to the player, she moves with them.
            Assert.Same(GameManager.playerObject.transform, gm.sisterSavedObject.transform.parent);
            Assert.False(sister.gameObject.activeSelf);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        /// <summary>Drops the object onto the slot of this candle of the circle, as the player lets go of it there.</summary>
        private static void Drop(GameObject item, int candle)
        {
            // This only moves the object. The candle reacts on later frames, so callers must run
            // the engine after it.
            item.transform.position = GameManager.GMSelf.nineSideGram.Candle[candle].candleCollider.transform.position;
        }

        /// <summary>Lets the hour run out: the alarm, the killer's scream and kill, the death clip, all as the level plays them.</summary>
        private static void DieAtTheDeadline(GameManager gm)
        {
            // Fast minutes make the rest of the hour pass in about 3 s. The 15 s wait covers that
            // plus the alarm clip.
            gm.gameSetting.secondsToMinute = FastMinute;
            OverTimeSpiritManager killers = gm.overtimeKillerSpiritManager;
            GameObject killer = null;
            Assert.True(EngineHost.RunUntil(() =>
            {
                // Any of the three spirits may be the one that kills. If several are active, the
                // last in the array is kept.
                foreach (GameObject spirit in new[] { killers.awakening.overtimSpirit, killers.PFTSpirit.overtimSpirit, killers.WCSpirit.overtimSpirit })
                {
                    if (spirit.activeSelf)
                    {
                        killer = spirit;
                    }
                }
                return killer != null;
            }, 15f));
            // The defeat screen follows the death clip, which can take several seconds.
            Assert.True(EngineHost.RunUntil(() => gm.defeatUI.activeSelf, 10f));
        }
    }
}
