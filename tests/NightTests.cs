// The night's jobs: the hour's doll on the ritual's candle, the one-hour deadline and its killer, the defeat screen and the retry from the checkpoint, the sister found and the escape.
using System.Reflection;
using SaveGameFree;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class NightTests
    {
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

            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentHour() == hour + 1f, 2f));
            Assert.Equal(0f, gm.gameSetting.GetCurrentMinute());
            Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>(GameSettingFile).oldFile, 10f));
            GameSetting saved = Saver.Load<GameSetting>(GameSettingFile);
            Assert.Equal(hour + 1f, saved.GetCurrentHour());
            Assert.True(Vector3.Distance(GameManager.playerObject.transform.position, saved.GetRespawnPosition()) < 0.1f);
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

            Drop(nextDoll, 0);
            EngineHost.Run(1f);

            Assert.Equal(hour, gm.gameSetting.GetCurrentHour());
            Assert.NotNull(nextDoll.GetComponent<ExplodeScript>());
            Assert.Equal(0, Saver.Load<NineSideGramsData>(CircleFile).currentCandleNo);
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
            gm.gameSetting.secondsToMinute = FastMinute;
            GameObject callPanel = World.Find<Animator>("CallPanel").gameObject;
            OverTimeSpiritManager.OvertimeDetails killer = gm.overtimeKillerSpiritManager.awakening;

            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentMinute() == 59f, 10f));
            Assert.False(callPanel.activeSelf);
            Assert.True(EngineHost.RunUntil(() => callPanel.activeSelf, 1f));
            Assert.Equal(1f, gm.gameSetting.GetCurrentHour());
            float alarmAt = Time.time;
            Assert.False(killer.overtimSpirit.activeSelf);

            // After the alarm's message the killer stands behind the player, screams (animation events) and kills
            Assert.True(EngineHost.RunUntil(() => killer.overtimSpirit.activeSelf, 10f));
            Assert.InRange(Time.time - alarmAt, gm.phoneObject.deadAlarmMessageClip.length - 0.05f, gm.phoneObject.deadAlarmMessageClip.length + 0.1f);
            Transform player = GameManager.playerObject.transform;
            Vector3 behind = player.position + Vector3.up - player.forward * killer.distanceWithPlayer;
            Assert.True(Vector3.Distance(behind, killer.overtimSpirit.transform.position) < 0.01f);
            killer.overtimSpirit.SendMessage("StartScream");
            killer.overtimSpirit.SendMessage("EndScream");
            Assert.True(GameManager.playerSS.playerDead);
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
            Drop(ItemSpawnManagerScript.instance.itemFindList[0], 0);
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentHour() == 1f, 1f));
            Assert.Equal(0f, gm.gameSetting.GetCurrentMinute());
            Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentMinute() == 59f, 10f));
            Assert.False(callPanel.activeSelf);
            Assert.True(EngineHost.RunUntil(() => callPanel.activeSelf, 1f));
            Assert.Equal(2f, gm.gameSetting.GetCurrentHour());
        }

        [Fact]
        public void DyingShowsTheDefeatScreen()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;

            DieAtTheDeadline(gm);

            Assert.True(gm.defeatUI.activeSelf);
            Assert.True(gm.defeatCamera.activeSelf);
            Assert.False(GameManager.playerObject.activeSelf);
            Assert.True(Cursor.visible);
            Assert.True(World.Find<Button>("Retry").IsActive());
        }

        [Fact]
        public void RetryFromTheDefeatScreenRestoresTheCheckpoint()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            Drop(ItemSpawnManagerScript.instance.itemFindList[0], 0);
            Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>(GameSettingFile).oldFile, 10f));
            GameSetting saved = Saver.Load<GameSetting>(GameSettingFile);
            // After the checkpoint the player walks off carrying the next doll
            GameObject nextDoll = ItemSpawnManagerScript.instance.itemFindList[1];
            Vector3 dollPlace = nextDoll.transform.position;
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
            Assert.True(Vector3.Distance(dollPlace, nextDoll.transform.position) < 0.1f);
            Assert.False(gm.overtimeKillerSpiritManager.awakening.overtimSpirit.activeSelf);
        }

        [Fact]
        public void SisterCaughtAfterTheLastDollLetsThePlayerEscape()
        {
            World.Reset();
            UnityEngine.Random.InitState(9);
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            NineSideGramBehaviour circle = gm.nineSideGram;
            // This test is the sister's: the director is paused, and the hours before hers turn on no spirit but the
            // awakening pool (the later hours set its count), which is kept from spawning
            GameManager.pauseDirector = true;
            ActiveData[] hours = (ActiveData[])typeof(NineSideGramBehaviour).GetField("activeData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(circle);
            hours[0].hourAction = new UnityEvent();
            for (int i = 2; i < hours.Length - 1; i++)
            {
                hours[i].spiritToActive = null;
            }
            GameManager.playerObject.transform.position = circle.transform.position;
            for (int i = 0; i < circle.Candle.Length; i++)
            {
                Drop(ItemSpawnManagerScript.instance.itemFindList[i], i);
                Assert.True(EngineHost.RunUntil(() => gm.gameSetting.GetCurrentHour() == i + 1, 2f));
                gm.pool_awakening.GetComponent<AwakeningSpiritPoolScript>().StopAllCoroutines();
                Assert.True(EngineHost.RunUntil(() => Saver.Load<GameSetting>(GameSettingFile).GetCurrentHour() == i + 1, 10f));
            }

            // The sister runs off to hide; the phone's camera is forced on
            HideAndSeekSpiritBehaviour sister = gm.pool_HideAndSeek.GetComponent<HideNSeekPoolScript>().HideNSeekSprit.GetComponent<HideAndSeekSpiritBehaviour>();
            Assert.True(sister.gameObject.activeInHierarchy);
            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Camera, GameManager.playerBehaviourScript.phoneModeStat);
            GameManager.playerObject.transform.position = new Vector3(0f, 0f, -20f);
            FieldInfo state = typeof(HideAndSeekSpiritBehaviour).GetField("HNSState", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(EngineHost.RunUntil(() => HideAndSeekSpiritBehaviour.HideAndSeekState.IDLE.Equals(state.GetValue(sister)), 20f));
            // The player comes up behind her and taps free of her
            GameManager.playerObject.transform.position = sister.transform.position - sister.transform.forward * 0.5f;
            GameObject pushToEscape = World.Find<Transform>("Push To Escape").gameObject;
            Assert.True(EngineHost.RunUntil(() => pushToEscape.activeSelf, 1f));
            Assert.False(gm.teleport_Gameobject.activeSelf);
            int taps = sister.GetComponent<SpiritSpecialBehaviour.ActionTappingScript>().tapsRequired;
            for (int i = 0; i < taps; i++)
            {
                World.Press(KeyCode.Mouse0);
            }
            EngineHost.Frame();
            Assert.Equal(HideAndSeekSpiritBehaviour.HideAndSeekState.Object_Save, state.GetValue(sister));
            Assert.False(pushToEscape.activeSelf);
            Assert.True(gm.teleport_Gameobject.activeSelf);
            Assert.True(gm.endGameFireObject.activeSelf);
            Assert.True(EngineHost.RunUntil(() => gm.sisterSavedObject.activeSelf, 10f));
            Assert.Same(GameManager.playerObject.transform, gm.sisterSavedObject.transform.parent);
            Assert.False(sister.gameObject.activeSelf);

            // Into the portal: the safe house, and the game ends won, with no checkpoint left to continue
            TeleportScript portal = gm.teleport_Gameobject.GetComponent<TeleportScript>();
            Assert.True(Saver.Load<GameSetting>(GameSettingFile).oldFile);
            Assert.False(Steamworks.SteamUserStats.GetAchievement(SteamAchivementScript.Achievement.Game_Win.ToString(), out bool wonBefore) && wonBefore);
            GameManager.playerObject.transform.position = portal.transform.position;
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(GameManager.playerObject.transform.position, portal.teleportPoint.position) < 0.5f, 1f));
            Assert.False(Saver.Load<GameSetting>(GameSettingFile).oldFile);
            Assert.True(Steamworks.SteamUserStats.GetAchievement(SteamAchivementScript.Achievement.Game_Win.ToString(), out bool won) && won);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        /// <summary>Drops the object onto the slot of this candle of the circle, as the player lets go of it there.</summary>
        private static void Drop(GameObject item, int candle)
        {
            item.transform.position = GameManager.GMSelf.nineSideGram.Candle[candle].candleCollider.transform.position;
        }

        /// <summary>Lets the hour run out: the alarm, the killer's scream and kill (its clip's events), the death clip's event.</summary>
        private static void DieAtTheDeadline(GameManager gm)
        {
            gm.gameSetting.secondsToMinute = FastMinute;
            OverTimeSpiritManager killers = gm.overtimeKillerSpiritManager;
            GameObject killer = null;
            Assert.True(EngineHost.RunUntil(() =>
            {
                foreach (GameObject spirit in new[] { killers.awakening.overtimSpirit, killers.PFTSpirit.overtimSpirit, killers.WCSpirit.overtimSpirit })
                {
                    if (spirit.activeSelf)
                    {
                        killer = spirit;
                    }
                }
                return killer != null;
            }, 15f));
            killer.SendMessage("StartScream");
            killer.SendMessage("EndScream");
            EngineHost.Run(1f);
            GameManager.playerAnimation.DeadScene();
        }
    }
}
