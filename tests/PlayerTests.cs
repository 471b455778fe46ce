// The player's jobs: bravery drained by scares slows the walk, candles lit with the match game heal, jade/charm/match pick-ups, the phone modes.
using System;
using System.Threading.Tasks;
using Example.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test here starts with World.Reset, then either starts a night, loads the first level
    /// or loads its scene directly, drives input through World.Press, Input.SetKey and EngineHost
    /// runs, and reads the results back from the GameManager statics.
    /// </summary>
    public class PlayerTests
    {
        [Fact]
        public void ScareDrainsBraveryAndTheLowMeterSlowsTheWalk()
        {
            World.Reset();
            World.StartNight("Nightmare");
            PlayerStatusScript status = GameManager.playerSS;
            RigidbodyFirstPersonController.MovementSettings move = GameManager.fpsController.movementSettings;
            BraveryEffectData effect = GameManager.GMSelf.braveryData;

            // The nursery's hanging doll, stood beside; then back west toward the walk north from the start
            Transform scare = World.Find<BraveryReduceOverDistance>("Hanging Doll").transform;
            // The walk goes in two legs: first to x zero on the doll's row, then up to the doll
            // itself, each leg ending within 0.3 units of its target.
            House.WalkTo(new Vector3(0f, 0f, scare.position.z), 0.3f);
            House.WalkTo(scare.position, 0.3f);
            // The test waits up to 20 seconds for bravery to fall below 30. The next theory shows
            // that this is the lowest band (29.9 gives heartbeat snapshot 3 and the level 4
            // slowdown).
            Assert.True(EngineHost.RunUntil(() => status.braveryData.currentBravery < 30f, 20f));
            // This turns the view back toward x zero at eye height 1.6, so the W held in Walk
            // moves the player that way.
            House.Look(new Vector3(0f, 1.6f, scare.position.z));

            // The slowdown is a percentage of the forward speed. For example, a ForwardSpeed of 8
            // with a level 4 percentage of 25 gives 8 / 100 * 25 = 2 units per second off the
            // walk.
            float slowdown = move.ForwardSpeed / 100f * effect.level4BraveryData.percentageOfReduceForSpeed;
            Assert.Equal(slowdown, move.movementSpeedSlowdownValue, 3);
            Assert.Same(effect.heartBeatSnapShot[3], effect.heartBeatMixer.currentSnapshot);
            // One second of walking should cover the reduced speed, within ten percent either way.
            Assert.InRange(Walk(1f), (move.ForwardSpeed - slowdown) * 0.9f, (move.ForwardSpeed - slowdown) * 1.1f);
        }

        /// <summary>
        /// The rows pin down the band edges. 90.5 is the top band with no slowdown. 90 and 60 both
        /// fall in snapshot 1, still with no slowdown. 59.9 and 30 fall in snapshot 2 with the
        /// level 3 percentage. 29.9 falls in snapshot 3 with the level 4 percentage. Each edge
        /// value belongs to the band below it.
        /// </summary>
        [Theory]
        [InlineData(90.5f, 0, 0f)]
        [InlineData(90f, 1, 0f)]
        [InlineData(60f, 1, 0f)]
        [InlineData(59.9f, 2, 3f)]
        [InlineData(30f, 2, 3f)]
        [InlineData(29.9f, 3, 4f)]
        public void EachBraveryLevelSetsItsHeartBeatAndSlowdown(float bravery, int snapshot, float level)
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            BraveryEffectData effect = GameManager.GMSelf.braveryData;
            RigidbodyFirstPersonController.MovementSettings move = GameManager.fpsController.movementSettings;
            // From another level first, so that each level's entry runs
            GameManager.playerSS.braveryData.currentBravery = snapshot == 1 ? 20f : 75f;
            // A tenth of a second lets the first band take effect before the value under test
            // replaces it.
            EngineHost.Run(0.1f);

            GameManager.playerSS.braveryData.currentBravery = bravery;
            EngineHost.Run(0.1f);

            // The row's level picks the percentage the expectation uses: 3 and 4 read their own
            // data, and anything else expects no slowdown at all.
            float percent = level == 3f ? effect.level3BraveryData.percentageOfReduceForSpeed : level == 4f ? effect.level4BraveryData.percentageOfReduceForSpeed : 0f;
            Assert.Same(effect.heartBeatSnapShot[snapshot], effect.heartBeatMixer.currentSnapshot);
            Assert.Equal(move.ForwardSpeed / 100f * percent, move.movementSpeedSlowdownValue, 3);
            // Backward speed is scaled by the same percentage as forward speed, and both are
            // compared to three decimal places.
            Assert.Equal(move.BackwardSpeed / 100f * percent, move.backMoveSpeedSlowDownValue, 3);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BraveryRegeneratesOnlyAfterStandingStillLongEnough(bool stepInBetween)
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            PlayerStatusScript status = GameManager.playerSS;
            // This is the stillness the player needs before regeneration begins. The test is timed
            // around it rather than around a fixed number.
            float wait = status.braveryData.timeNeededBeforeStartRegen;
            status.braveryData.currentBravery = 50f;

            // Running to one second short of the wait means no regeneration has happened yet when
            // the optional step comes.
            EngineHost.Run(wait - 1f);
            if (stepInBetween)
            {
                Input.SetKey(KeyCode.W, true);
                // A tenth of a second with W held counts as moving. With the step, the two seconds
                // that follow start almost at the step. So no gain is expected, which holds as
                // long as the wait is longer than those two seconds.
                EngineHost.Run(0.1f);
                Input.SetKey(KeyCode.W, false);
            }
            // Without a step, these two seconds carry the player about one second past the wait,
            // so about one second of regeneration should happen.
            EngineHost.Run(2f);

            float gained = status.braveryData.currentBravery - 50f;
            if (stepInBetween)
            {
                Assert.Equal(0f, gained);
            }
            else
            {
                // About a second of regeneration at its speed per second
                Assert.InRange(gained, status.regenSpeed.aboveFourty * 0.5f, status.regenSpeed.aboveFourty);
            }
        }

        [Fact]
        public void CandleLitWithTheMatchGameHealsThePlayerAndASecondGameIsLostByAMiss()
        {
            World.Reset();
            World.StartNight("Nightmare");
            CandlesBehaviour candle = CandleInFront(0);
            PlayerStatusScript status = GameManager.playerSS;
            MatcheBoxBehaviour box = GameManager.matcheBoxBehaviour;
            // The match count is read before the first click, because opening the match game uses
            // up one match.
            int matches = GameManager.playerInventoryStatus.matcheClass.availableMatches;
            // Bravery is set low so that the lit candle's healing has room to show in the
            // measurement.
            status.braveryData.currentBravery = 40f;

            World.Press(KeyCode.Mouse0);
            Assert.True(box.gameObject.activeInHierarchy);
            Assert.Equal(matches - 1, GameManager.playerInventoryStatus.matcheClass.availableMatches);
            // The box needs matche_SuccessCount hits. For each one, the test waits until the
            // moving slider is within 0.05 of the target, then clicks.
            for (int hit = 1; hit <= box.matcheGameData.matche_SuccessCount; hit++)
            {
                Assert.True(EngineHost.RunUntil(() => Mathf.Abs(box.miniGameSlider.value - box.targetSlider.value) < 0.05f, 5f));
                float target = box.targetSlider.value;
                World.Press(KeyCode.Mouse0);
                // The hit's clip ends in the next strike, with a new target
                if (hit < box.matcheGameData.matche_SuccessCount)
                {
                    // This waits for the target to move before the next loop starts. Otherwise,
                    // the next loop's wait could match the old target straight away and click too
                    // early.
                    Assert.True(EngineHost.RunUntil(() => box.targetSlider.value != target, 2f));
                }
            }
            Assert.Equal(MatcheBoxBehaviour.MatcheSolveStatus.solve, box.GetMatcheSolveStatus());
            // The last hit's clip puts the box away
            Assert.True(EngineHost.RunUntil(() => !box.gameObject.activeSelf, 2f));
            // The fire appears only after the candle's onFireDelay, so the test checks it a tenth
            // of a second later.
            EngineHost.Run(candle.candleData.onFireDelay + 0.1f);
            Assert.True(candle.IsFireOn());
            float before = status.braveryData.currentBravery;
            EngineHost.Run(2f);
            // Over two seconds, the gain must be at least 90 percent of twice braveryRegenAmount.
            // For example, an amount of 5 requires at least 9.
            Assert.True(status.braveryData.currentBravery - before >= candle.candleData.braveryRegenAmount * 2f * 0.9f);

            // A second game the same night: the click that opens it strikes nothing; a miss's clip puts the box away
            candle.transform.position += new Vector3(0f, 0f, -10f);
            CandlesBehaviour other = CandleInFront(1);
            World.Press(KeyCode.Mouse0);
            Assert.True(box.gameObject.activeInHierarchy);
            Assert.Equal(MatcheBoxBehaviour.MatcheSolveStatus.waiting, box.GetMatcheSolveStatus());
            float opened = box.miniGameSlider.value;
            EngineHost.Frame();
            // The slider must move on the very first frame, which shows the game is running while
            // its status is still waiting.
            Assert.True(box.miniGameSlider.value > opened);
            // The test waits for a gap of more than 0.3 between slider and target, so that the
            // click below is certainly a miss.
            Assert.True(EngineHost.RunUntil(() => Mathf.Abs(box.miniGameSlider.value - box.targetSlider.value) > 0.3f, 5f));
            World.Press(KeyCode.Mouse0);
            Assert.Equal(MatcheBoxBehaviour.MatcheSolveStatus.fail, box.GetMatcheSolveStatus());
            Assert.True(EngineHost.RunUntil(() => !box.gameObject.activeSelf, 2f));
            EngineHost.Run(other.candleData.onFireDelay + 0.5f);
            Assert.False(other.IsFireOn());
            // Both games used one match each, whether they were won or lost.
            Assert.Equal(matches - 2, GameManager.playerInventoryStatus.matcheClass.availableMatches);
            // After a lost game, movement control is handed back to the player.
            Assert.True(GameManager.fpsController.enabled);
        }

        [Fact]
        public void WalkingAwayFromTheMatchGameLosesIt()
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            CandlesBehaviour candle = CandleInFront(0);
            MatcheBoxBehaviour box = GameManager.matcheBoxBehaviour;

            World.Press(KeyCode.Mouse0);
            // A single frame of W is enough to move away and lose the game.
            Input.SetKey(KeyCode.W, true);
            EngineHost.Frame();
            Input.SetKey(KeyCode.W, false);
            // Waiting past the fire delay shows that no fire appears later either.
            EngineHost.Run(candle.candleData.onFireDelay + 0.5f);

            Assert.Equal(MatcheBoxBehaviour.MatcheSolveStatus.fail, box.GetMatcheSolveStatus());
            Assert.False(box.gameObject.activeSelf);
            Assert.False(candle.IsFireOn());
            Assert.True(GameManager.fpsController.enabled);
        }

        /// <summary>
        /// The rows cover an infinite fire with its sound, and a finite fire whose audio source is
        /// removed. The second row exercises the burn-out path when there is no sound to play.
        /// </summary>
        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void LitCandleBurnsOutAfterItsDurationUnlessItsFireIsInfinite(bool infinite, bool withSound)
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            CandlesBehaviour candle = CandleInFront(0);
            // The stick's AssetTag shows whether the candle will take a match again.
            AssetTag stick = candle.candle_stick.GetComponent<AssetTag>();
            candle.SetInfiniteFire(infinite);
            if (!withSound)
            {
                candle.candleAudioSource = null;
            }

            candle.OnFire();
            // Half a second past fireDuration gives a finite fire time to go out.
            EngineHost.Run(candle.candleData.fireDuration + 0.5f);

            // An infinite fire burns on; another goes out, sound or none, and its stick takes a match again
            Assert.Equal(infinite, candle.IsFireOn());
            Assert.Equal(!infinite, stick.isInteractive);
            Assert.Equal(0, EngineHost.ExceptionCount);
        }

        [Fact]
        public void JadePickedUpRaisesMaxBraveryAndSpeed()
        {
            World.Reset();
            // A seed whose draws once put both jades on one spot
            UnityEngine.Random.InitState(3);
            World.StartNight("Nightmare");
            JadeManager manager = JadeManager.jadeManager;
            float maxBravery = GameManager.playerSS.braveryData.maxBravery;
            // The new game's jades, each at a spawn point of its own
            JadePickUp[] jades = manager.GetComponentsInChildren<JadePickUp>();
            // The seed is chosen so that both draws land on one spot. This assert therefore checks
            // that the spawning still keeps the two jades apart.
            Assert.NotEqual(jades[0].transform.position, jades[1].transform.position);
            GameObject jade = InFront(jades[0].gameObject);

            World.Press(KeyCode.Mouse0);

            Assert.False(jade.activeSelf);
            // Picking up a jade raises maximum bravery by exactly maxBraveryIncreaseValue.
            Assert.Equal(maxBravery + manager.maxBraveryIncreaseValue, GameManager.playerSS.braveryData.maxBravery);
            // ForwardSpeed is read after the pickup and movingSpeed is added on top of it. So this
            // expectation holds only if the jade's speed bonus is applied outside the ForwardSpeed
            // field.
            float speed = GameManager.fpsController.movementSettings.ForwardSpeed + manager.movingSpeed;
            Assert.InRange(Walk(1f), speed * 0.95f, speed * 1.05f);
        }

        [Fact]
        public void LuckyCharmPiecesMakeACharm()
        {
            World.Reset();
            World.StartNight("Nightmare");
            PlayerInventoryStatus.LuckyCharm charm = GameManager.playerInventoryStatus.luckyCharm;
            LuckyCharmPickUpScript[] pieces = LuckyCharmManager.luckyCharmManager.GetComponentsInChildren<LuckyCharmPickUpScript>();
            Assert.True(pieces.Length >= 2);
            // All pieces but this one found earlier in the night
            charm.pieceFound = charm.totalPieceRequiredToBecomeCharm - 1;

            InFront(pieces[0].gameObject);
            World.Press(KeyCode.Mouse0);
            // Completing a charm adds one to completedCharm and resets the piece count to zero.
            Assert.Equal(1, charm.completedCharm);
            Assert.Equal(0, charm.pieceFound);

            InFront(pieces[1].gameObject);
            World.Press(KeyCode.Mouse0);
            Assert.Equal(1, charm.completedCharm);
            // The next piece starts a new count without touching the completed charm.
            Assert.Equal(1, charm.pieceFound);
            Assert.False(pieces[0].gameObject.activeSelf);
            Assert.False(pieces[1].gameObject.activeSelf);
        }

        [Fact]
        public void LuckyCharmPiecesLieOnlyAtTheSpawnPointsLeftActive()
        {
            World.Reset();
            // The scene is loaded directly, so the spawn points can be switched off before the
            // charm manager's Start runs on the next frame.
            SceneManager.LoadScene(GameScenes.Level[0]);
            EngineHost.Frame();
            // Two pieces to spawn, all points but one switched off in the level
            Transform points = LuckyCharmManager.luckyCharmManager.charmSpawnPointGroup;
            // The loop starts at index 1, so only the first child stays active.
            for (int i = 1; i < points.childCount; i++)
            {
                points.GetChild(i).gameObject.SetActive(false);
            }

            // The first frame runs the manager's Start: it ends (a hang fails the wait) with the one piece there is room for
            Assert.True(Task.Run(() => EngineHost.Frame()).Wait(TimeSpan.FromSeconds(30)));
            LuckyCharmPickUpScript[] pieces = LuckyCharmManager.luckyCharmManager.GetComponentsInChildren<LuckyCharmPickUpScript>();
            Assert.Single(pieces);
            // The single piece lies exactly on the one spawn point left active.
            Assert.Equal(points.GetChild(0).position, pieces[0].transform.position);
        }

        [Fact]
        public void MatchBoxPickedUpAddsMatches()
        {
            World.Reset();
            World.StartNight("Nightmare");
            int matches = GameManager.playerInventoryStatus.matcheClass.availableMatches;
            // The new game's match boxes, each at a spawn point of its own
            Match_Box_PickUp_Script[] boxes = UnityEngine.Object.FindObjectsOfType<Match_Box_PickUp_Script>();
            // As with the jades, the first two boxes must sit at different spawn points.
            Assert.NotEqual(boxes[0].transform.position, boxes[1].transform.position);
            Match_Box_PickUp_Script matchBox = boxes[0];
            InFront(matchBox.gameObject);

            World.Press(KeyCode.Mouse0);

            Assert.False(matchBox.gameObject.activeSelf);
            // A box adds at least one match and at most its maxQuantityInBox.
            Assert.InRange(GameManager.playerInventoryStatus.matcheClass.availableMatches, matches + 1, matches + matchBox.maxQuantityInBox);
        }

        [Fact]
        public void FlashlightKeyTogglesThePhoneLight()
        {
            World.Reset();
            World.StartNight("Nightmare");
            PlayerBehaviorScript player = GameManager.playerBehaviourScript;
            // The first press only switches to flashlight mode. The light's state is read after
            // it, so that only the second press is measured as a toggle.
            World.Press(KeyCode.Alpha1);
            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Flash_Light, player.phoneModeStat);
            bool light = player.phoneSpotlight.activeSelf;

            World.Press(KeyCode.Alpha1);

            Assert.Equal(!light, player.phoneSpotlight.activeSelf);
            Assert.Equal(!light, World.Find<Transform>("Torch On").gameObject.activeSelf);
            // The torch icons follow the light: "On" matches it and "Off" shows the opposite.
            Assert.Equal(light, World.Find<Transform>("Torch Off").gameObject.activeSelf);
        }

        [Fact]
        public void CameraModeShowsCameraOnlySpiritsWhileHeld()
        {
            World.Reset();
            World.StartNight("Nightmare");
            PlayerBehaviorScript player = GameManager.playerBehaviourScript;
            // The camera comes with the first doll dropped on the circle
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            doll.transform.position = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform.position;
            // The phone's camera function becomes available only after the first doll is placed,
            // so the test waits up to 15 seconds for it.
            Assert.True(EngineHost.RunUntil(() => GameManager.playerAnimation.phoneFunction.camera, 15f));
            World.Press(KeyCode.Alpha1);

            // A clue of the study that only the camera sees, the player two metres before it
            ObservingInterface seen = World.Find<ObservingInterface>("Photograph");
            // Taking away the clue's y puts the player on the ground at y zero, two metres along
            // negative x from the clue.
            GameManager.playerObject.transform.position = seen.transform.position + new Vector3(-2f, -seen.transform.position.y, 0f);
            House.Look(seen.transform.position);
            EngineHost.Run(1.5f);
            // Looked at without the camera for a second and a half, the clue's gauge does not fill
            // at all.
            Assert.Equal(0f, seen.currentGaugevalue);

            Input.SetKey(KeyCode.Mouse1, true);
            // Holding the right mouse button switches to camera mode, and the clue must be
            // observed within three seconds.
            Assert.True(EngineHost.RunUntil(() => seen.observed, 3f));
            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Camera, player.phoneModeStat);
            Assert.True(player.phoneCamera.activeSelf);
            Assert.True(World.Find<Transform>("Camera UI").gameObject.activeSelf);

            Input.SetKey(KeyCode.Mouse1, false);
            EngineHost.Frame();
            // Letting go returns the phone to the flashlight mode chosen by the earlier Alpha1
            // press.
            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Flash_Light, player.phoneModeStat);
            Assert.False(player.phoneCamera.activeSelf);
        }

        [Fact]
        public void RecordingModeLetsThePlayerHearTheDoll()
        {
            World.Reset();
            World.StartNight("Nightmare");
            AudioSource dollSound = ItemSpawnManagerScript.instance.itemFindList[0].GetComponent<AudioSource>();
            World.Press(KeyCode.Alpha1);
            EngineHost.Run(1f);
            // The doll's volume is first measured in flashlight mode. This gives the baseline that
            // recording mode must exceed.
            float away = dollSound.volume;

            World.Press(KeyCode.Alpha2);
            EngineHost.Run(1f);

            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Recording, GameManager.playerBehaviourScript.phoneModeStat);
            Assert.True(World.Find<Transform>("Listening UI").gameObject.activeSelf);
            Assert.True(dollSound.isPlaying);
            // In recording mode, the doll's sound must be both playing and louder than in
            // flashlight mode.
            Assert.True(dollSound.volume > away);
        }

        [Fact]
        public void MemoryModeShowsItemsAndPlaysTheUnlockedVoiceNote()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // A jade picked up: its voice note is recorded once the player has said it
            InFront(JadeManager.jadeManager.GetComponentInChildren<JadePickUp>().gameObject);
            World.Press(KeyCode.Mouse0);
            PhoneMemoryButtonData jadeNote = World.Find<PhoneMemoryButtonData>("jade Note");
            Assert.True(EngineHost.RunUntil(() => jadeNote.gameObject.activeSelf, 10f));

            World.Press(KeyCode.Alpha3);
            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Phone_Memory, GameManager.playerBehaviourScript.phoneModeStat);
            Assert.True(World.Find<Transform>("Phone Memory UI").gameObject.activeSelf);
            // Memory mode takes movement away from the player while its UI is open.
            Assert.False(GameManager.fpsController.enabled);
            PlayerInventoryStatus inventory = GameManager.playerInventoryStatus;
            Assert.Equal(inventory.matcheClass.availableMatches.ToString(), World.Find<Text>("Matches").text);
            // On a new night, the charm line reads as zero pieces out of the required total, times
            // zero completed charms.
            Assert.Equal("(0/" + inventory.luckyCharm.totalPieceRequiredToBecomeCharm + ") x 0", World.Find<Text>("Lucky Charm").text);

            // The note's play button
            Assert.True(jadeNote.playButton.GetComponent<Button>().Press());
            EngineHost.Frame();
            Assert.True(jadeNote.stopButton.activeSelf);
            Assert.True(DialogSystemScript.instance.dialogAudioSource.isPlaying);
            // The clip the dialog source holds is compared with one fixed entry of the dialog
            // data.
            Assert.Equal(DialogSystemScript.instance.dialogSubtitleReferenceData[4].dialogSoundBank.soundToPlay[2], DialogSystemScript.instance.dialogAudioSource.clip);
        }

        [Fact]
        public void GalleryKeyOpensTheGallery()
        {
            World.Reset();
            World.StartNight("Nightmare");

            World.Press(KeyCode.Alpha4);

            Assert.Equal(PlayerBehaviorScript.PhoneModeStat.Gallery, GameManager.playerBehaviourScript.phoneModeStat);
            Assert.True(World.Find<Transform>("Gallery UI").gameObject.activeSelf);
            // Opening the gallery leaves the recording UI hidden.
            Assert.False(World.Find<Transform>("Listening UI").gameObject.activeSelf);
        }

        // Holds W for this long and answers how far the player went
        private static float Walk(float seconds)
        {
            Vector3 start = GameManager.playerObject.transform.position;
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(seconds);
            Input.SetKey(KeyCode.W, false);
            // This is straight-line distance, so it equals speed times seconds only when the walk
            // goes straight and nothing blocks it.
            return Vector3.Distance(start, GameManager.playerObject.transform.position);
        }

        // Puts an item on a shelf a metre in front of the player's eyes, where a click reaches it
        private static GameObject InFront(GameObject item)
        {
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            item.transform.position = eyes.position + eyes.forward;
            // One frame runs so that the item is in its new place before the next click is read.
            EngineHost.Frame();
            return item;
        }

        // A candle of the house, unlit (a lit one blown out, as a spirit does), its stick a metre in front of the eyes
        private static CandlesBehaviour CandleInFront(int index)
        {
            CandlesBehaviour candle = GameManager.GMSelf.candleSpawnManager.spawnedCandle[index].GetComponent<CandlesBehaviour>();
            // The candle is put out first, so a candle that arrives lit can still be used for a
            // match game.
            candle.OffFire();
            Transform eyes = GameManager.playerBehaviourScript.mainCameraObject.transform;
            candle.transform.position = eyes.position + eyes.forward - new Vector3(0f, 0.15f, 0f);
            // One frame runs so that the moved candle is in place before the next input.
            EngineHost.Frame();
            return candle;
        }
    }
}
