// Each spirit's own job in the running night, from its pool as the director spawns it (or its hour) to its result:
// peeking, following, taunting, wandering, chasing, the demon, the engaging spirit, hearing and sight, noise agents.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test starts from World.Reset and a "Nightmare" night, so none leans on another's
    /// state, and most end by asserting that the engine logged no error while it ran.
    /// </summary>
    public class SpiritJobTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PeekingSpiritComesToPeekDrainingBraveryAndHidesWhenLookedAtUntilItsLifespanEnds(bool prefabSavedActive)
        {
            World.Reset();
            World.StartNight("Nightmare");
            // The player steps off his start, turns right and looks at the floor: the spirit spawned ahead walks up unseen
            Walk(0.5f);
            Look(90f, -60f);
            PeekabooPoolScript pool = GameManager.GMSelf.pool_peekaboo.GetComponent<PeekabooPoolScript>();
            // Its prefab saved inactive, or active: then the spirit the pool makes of it wakes before the pool is set on it
            GameObject[] prefabs = (GameObject[])typeof(PeekabooPoolScript).GetField("spiritPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pool);
            prefabs[0].SetActive(prefabSavedActive);
            // The pool is turned on before Spawn, so the spirit it makes wakes under an active
            // parent.
            pool.gameObject.SetActive(true);
            pool.Spawn(false);
            PeekingSpiritBehaviour spirit = pool.GetComponentInChildren<PeekingSpiritBehaviour>();
            NavMeshAgent agent = spirit.GetComponent<NavMeshAgent>();
            float bravery = GameManager.playerSS.braveryData.currentBravery;

            // Walking up takes under 10 s; a spirit that never stops fails here instead of hanging
            // the test.
            Assert.True(EngineHost.RunUntil(() => agent.isStopped, 10f));
            // The distance is taken on the ground, so it stops at least 2.5 m off and no more than
            // half a metre past its stopping distance.
            Assert.InRange(Distance(spirit), 2.5f, agent.stoppingDistance + 0.5f);
            EngineHost.Run(1f);
            // One second of peeking must cost more than half a point of bravery.
            Assert.True(GameManager.playerSS.braveryData.currentBravery < bravery - 0.5f);

            // Looked at, it runs off ahead of the player's gaze, and is gone when its lifespan ends
            Look(0f, 60f);
            EngineHost.Run(1f);
            Assert.False(agent.isStopped);
            Assert.True(Distance(spirit) > 5f);
            // It has its whole lifespan to vanish, counted from here, and it must then be back
            // among the pool's free spirits.
            Assert.True(EngineHost.RunUntil(() => !spirit.gameObject.activeSelf, spirit.lifeSpan));
            Assert.Contains(spirit.gameObject, pool.availablePool);

            // Sent again, turned the way it ran off, it comes 15 m ahead of the player as at first
            pool.Spawn(false);
            Transform player = GameManager.playerObject.transform;
            // The offset along the player's forward must round to 15 at one decimal. Together with
            // the next check, the spirit then stands straight ahead of him and not off to one
            // side.
            Assert.Equal(15f, Vector3.Dot(spirit.transform.position - player.position, player.forward), 1);
            Assert.InRange(Distance(spirit), 14.9f, 15.1f);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FollowingSpiritWalksUpFromBesideAndCatchesThePlayerWhoTapsFreeOrIsHurt(bool taps)
        {
            World.Reset();
            World.StartNight("Nightmare");
            FollowingSpiritPoolScript pool = GameManager.GMSelf.pool_Following.GetComponent<FollowingSpiritPoolScript>();
            pool.gameObject.SetActive(true);
            pool.Spawn(false);
            FollowingSpiritBehaviour spirit = pool.GetComponentInChildren<FollowingSpiritBehaviour>();
            // A following spirit comes 5 m away (±0.1) and level with the player: its local z
            // below 0.1 puts it at his left or right, not ahead or behind.
            Assert.InRange(Distance(spirit), 4.9f, 5.1f);
            Assert.True(Mathf.Abs(GameManager.playerObject.transform.InverseTransformPoint(spirit.transform.position).z) < 0.1f);
            // Its pool holds one at a time
            pool.Spawn(false);
            // A second Spawn while one is out adds no second child.
            Assert.Equal(1, pool.transform.childCount);
            SpiritSpecialBehaviour.ActionTappingScript tapping = spirit.GetComponent<SpiritSpecialBehaviour.ActionTappingScript>();
            float bravery = GameManager.playerSS.braveryData.currentBravery;
            float run = GameManager.fpsController.movementSettings.RunMultiplier;

            // It must catch him within 8 s of its spawn.
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.playerGetCatch, 8f));
            Assert.True(tapping.enabled);
            if (taps)
            {
                for (int i = 0; i < tapping.tapsRequired; i++)
                {
                    World.Press(KeyCode.Mouse0);
                }
            }
            // Tapping, or running out the tap time limit, must release him within that limit plus
            // a second.
            Assert.True(EngineHost.RunUntil(() => !GameManager.playerBehaviourScript.playerGetCatch, tapping.timeLimit + 1f));

            Assert.False(spirit.gameObject.activeSelf);
            Assert.Contains(spirit.gameObject, pool.availablePool);
            // Tapping free costs at most half a point; being hurt costs 4.5 to 5.5 points.
            Assert.InRange(GameManager.playerSS.braveryData.currentBravery, bravery - (taps ? 0.5f : 5.5f), bravery - (taps ? 0f : 4.5f));
            // Tapping leaves his run multiplier as it was; being hurt leaves it at 1, so he can no
            // longer run faster than he walks.
            Assert.Equal(taps ? run : 1f, GameManager.fpsController.movementSettings.RunMultiplier);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void FollowingSpiritSeenThroughThePhoneCameraStopsThenFleesAndDissolves()
        {
            World.Reset();
            World.StartNight("Nightmare");
            UnlockPhoneCamera();
            FollowingSpiritPoolScript pool = GameManager.GMSelf.pool_Following.GetComponent<FollowingSpiritPoolScript>();
            pool.gameObject.SetActive(true);
            pool.Spawn(false);
            FollowingSpiritBehaviour spirit = pool.GetComponentInChildren<FollowingSpiritBehaviour>();
            NavMeshAgent agent = spirit.GetComponent<NavMeshAgent>();
            Vector3 side = GameManager.playerObject.transform.InverseTransformPoint(spirit.transform.position);
            // Turn 90° towards whichever side it came on, so it is in view.
            Look(side.x > 0f ? 90f : -90f, 0f);

            // Holding the right mouse button keeps the phone camera raised.
            Input.SetKey(KeyCode.Mouse1, true);
            Assert.True(EngineHost.RunUntil(() => agent.isStopped, 2f));
            Vector3 stopped = spirit.transform.position;
            EngineHost.Run(1f);
            // Exact equality: over a second of being filmed it moves not at all.
            Assert.Equal(stopped, spirit.transform.position);
            Input.SetKey(KeyCode.Mouse1, false);
            EngineHost.Run(2f);
            Assert.NotEqual(stopped, spirit.transform.position);
            // It fades once it has reached the wall it flees to
            Material body = spirit.modelRenderer.material;
            Assert.True(EngineHost.RunUntil(() => body.GetFloat(Shader.PropertyToID("_DissolveAmount")) > 0f, 5f));
            // It only starts to dissolve once its agent is within stopping distance of where it
            // fled.
            Assert.True(agent.remainingDistance <= agent.stoppingDistance);
            Assert.True(EngineHost.RunUntil(() => !spirit.gameObject.activeSelf, 10f));
            Assert.Contains(spirit.gameObject, pool.availablePool);
            Assert.False(GameManager.playerBehaviourScript.playerGetCatch);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TauntingSpiritAtTheViewsEdgeGoesWhenThePlayerTurnsToItElseCoversHisEyesUntilTapped(bool turns)
        {
            World.Reset();
            World.StartNight("Nightmare");
            TauntingSpiritPoolScript pool = GameManager.GMSelf.pool_Taunting.GetComponent<TauntingSpiritPoolScript>();
            pool.gameObject.SetActive(true);
            pool.Spawn(false);
            TauntingSpiritBehaviour spirit = pool.taunting.GetComponent<TauntingSpiritBehaviour>();
            // The taunting spirit rides on the camera, so it keeps to the edge of the view as he
            // turns.
            Assert.Equal(GameManager.playerBehaviourScript.mainCameraObject.transform, spirit.transform.parent);
            bool left = spirit.leftSpiritObject.activeSelf;
            // Exactly one of its two sides shows; the other is off.
            Assert.NotEqual(left, spirit.rightSpiritObject.activeSelf);
            float bravery = GameManager.playerSS.braveryData.currentBravery;

            if (turns)
            {
                // The mouse turns the view towards it: it swings along, and goes once it has swung degreeToKill
                float step = left ? -5f : 5f;
                for (float turned = 5f; turned < spirit.degreeToKill; turned += 5f)
                {
                    Input.MoveMouse(step, 0f);
                    EngineHost.Frame();
                }
                Assert.True(spirit.gameObject.activeSelf);
                Input.MoveMouse(step, 0f);
                EngineHost.Frame();
                Assert.False(spirit.gameObject.activeSelf);
                // Gone, it is handed back under its pool and no longer follows the camera.
                Assert.Equal(pool.transform, spirit.transform.parent);
                Assert.True(HintSystemScript.instance.hintData.activated_Taunting);
            }
            else
            {
                // Left alone it covers the eyes and holds the player, scaring him, until he taps free
                Assert.True(EngineHost.RunUntil(() => spirit.coverObject.activeSelf, spirit.timeBeforeAction + 0.5f));
                Assert.True(GameManager.playerBehaviourScript.playerGetCatch);
                Assert.False(spirit.leftSpiritObject.activeSelf || spirit.rightSpiritObject.activeSelf);
                // Four seconds on he is still held, and his bravery is falling.
                EngineHost.Run(4f);
                Assert.True(GameManager.playerBehaviourScript.playerGetCatch);
                Assert.True(GameManager.playerSS.braveryData.currentBravery < bravery);
                SpiritSpecialBehaviour.ActionTappingScript tapping = spirit.GetComponent<SpiritSpecialBehaviour.ActionTappingScript>();
                for (int i = 0; i < tapping.tapsRequired; i++)
                {
                    World.Press(KeyCode.Mouse0);
                }
                // A single frame after the last tap must free him and end the spirit.
                EngineHost.Frame();
                Assert.False(GameManager.playerBehaviourScript.playerGetCatch);
                Assert.False(spirit.coverObject.activeSelf);
                Assert.False(spirit.gameObject.activeSelf);
            }
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WanderingSpiritDriftsAcrossInFrontOfThePlayerRaisingHeatAndScaringHimThenEnds(bool prefabSavedActive)
        {
            World.Reset();
            World.StartNight("Nightmare");
            DirectorSystemScript director = DirectorSystemScript.directorSystem;
            WanderGhostPoolScript pool = GameManager.GMSelf.pool_Wandering.GetComponent<WanderGhostPoolScript>();
            // Its prefab saved inactive, or active: then the spirit the pool makes of it wakes before the pool is set on it
            pool.spiritPrefab.SetActive(prefabSavedActive);
            pool.gameObject.SetActive(true);
            // This is the heat the night adds in one second with no wanderer out. It is the
            // baseline for what the spirit adds.
            float heat = director.currentHeat;
            EngineHost.Run(1f);
            float heatAlone = director.currentHeat - heat;
            float bravery = GameManager.playerSS.braveryData.currentBravery;

            pool.Spawn(false);
            WanderGhostBehavior spirit = pool.GetComponentInChildren<WanderGhostBehavior>();
            Transform player = GameManager.playerObject.transform;
            Vector3 start = player.InverseTransformPoint(spirit.ghostObject.position);
            heat = director.currentHeat;
            EngineHost.Run(1f);
            Vector3 drifted = player.InverseTransformPoint(spirit.ghostObject.position);

            // Ahead of the player, from his left towards his right
            Assert.InRange(start.z, pool.SpawnDistance - 0.1f, pool.SpawnDistance + 0.1f);
            // It starts more than 5 m to his left.
            Assert.True(start.x < -5f);
            // In one second it drifts right by nearly movingSpeed (within half a metre).
            Assert.True(drifted.x > start.x + spirit.movingSpeed - 0.5f);
            // Over that second the heat rises by more than the baseline plus half of
            // heatIncreaseSpeed.
            Assert.True(director.currentHeat - heat > heatAlone + spirit.heatIncreaseSpeed / 2f);
            Assert.True(GameManager.playerSS.braveryData.currentBravery < bravery);
            // It has the time to drift 12 m to end; for instance 6 s at a speed of 2. It must end
            // more than 4 m to his right.
            Assert.True(EngineHost.RunUntil(() => !spirit.gameObject.activeSelf, 12f / spirit.movingSpeed));
            Assert.True(player.InverseTransformPoint(spirit.ghostObject.position).x > 4f);
            Assert.Contains(spirit.gameObject, pool.availablePool);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(false, true)]
        public void ChasingSpiritInViewRushesThePlayerWhoComesNearCatchesHimAndPutsOutTheCandlesAround(bool taps, bool lateInItsLife)
        {
            World.Reset();
            World.StartNight("Nightmare");
            ChasingGhostPoolScript pool = GameManager.GMSelf.pool_Chasing.GetComponent<ChasingGhostPoolScript>();
            pool.gameObject.SetActive(true);
            pool.Spawn(false);
            float spawned = Time.time;
            ChasingSpiritBehaviour spirit = pool.GetComponentInChildren<ChasingSpiritBehaviour>();
            Transform eyes = Camera.main.transform;
            // "In view" here means within half the camera's field of view of its forward. In Unity
            // that angle is the vertical one, the narrower of the two.
            Assert.True(Vector3.Angle(eyes.forward, spirit.transform.position - eyes.position) < Camera.main.fieldOfView / 2f);
            Assert.InRange(Distance(spirit), pool.spawnDistance, pool.spawnDistance + 2f);
            // A lit house candle by the player's way to it, aside from the spirit's rush (its fire would kill it)
            Transform player = GameManager.playerObject.transform;
            // The candle goes to the side opposite the spirit, 4 m over.
            float side = player.InverseTransformPoint(spirit.transform.position).x > 0f ? -4f : 4f;
            CandlesBehaviour candle = GameManager.GMSelf.candleSpawnManager.spawnedCandle[0].GetComponent<CandlesBehaviour>();
            candle.OnFire();
            // It stands 4.5 m short of the spirit's spawn distance along his forward.
            candle.transform.position = player.position + player.forward * (pool.spawnDistance - 4.5f) + player.right * side;
            EngineHost.Run(2f);
            // With the player standing off for two seconds, it stays idle.
            Assert.Equal(ChasingSpiritBehaviour.ChasingState.IDLE, spirit.chasingState);
            if (lateInItsLife)
            {
                // Its lifetime then ends while it holds him
                float lifeTime = (float)typeof(ChasingSpiritBehaviour).GetField("lifeTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(spirit);
                // Run on until 4 s are left of its lifetime, counted from its spawn. The catch
                // then falls near its end.
                EngineHost.Run(spawned + lifeTime - 4f - Time.time);
            }

            // The player walks up to it: it rushes him and catches him
            Input.SetKey(KeyCode.W, true);
            Assert.True(EngineHost.RunUntil(() => spirit.chasingState == ChasingSpiritBehaviour.ChasingState.Move_To_Player, 5f));
            Input.SetKey(KeyCode.W, false);
            float bravery = GameManager.playerSS.braveryData.currentBravery;
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.playerGetCatch, 3f));
            // The catch alone takes braveryLossAmount, to one decimal.
            Assert.Equal(bravery - spirit.braveryLossAmount, GameManager.playerSS.braveryData.currentBravery, 1);
            // The catch puts out the lit candle beside him.
            Assert.False(candle.IsFireOn());
            SpiritSpecialBehaviour.ActionTappingScript tapping = spirit.GetComponent<SpiritSpecialBehaviour.ActionTappingScript>();
            if (taps)
            {
                for (int i = 0; i < tapping.tapsRequired; i++)
                {
                    World.Press(KeyCode.Mouse0);
                }
            }
            // He is held until he taps free or the tap time limit runs out, plus a second.
            Assert.True(EngineHost.RunUntil(() => !GameManager.playerBehaviourScript.playerGetCatch, tapping.timeLimit + 1f));
            float expected = taps ? GameManager.playerSS.minimunBraveryGetReduce : bravery - spirit.braveryLossAmount;
            // Either way the bravery must end within half a point of the expected value.
            Assert.InRange(GameManager.playerSS.braveryData.currentBravery, expected - 0.5f, expected + 0.5f);

            // The end of its hit clip ends it
            Assert.True(EngineHost.RunUntil(() => !spirit.transform.parent.gameObject.activeSelf, 2f));
            Assert.Contains(spirit.transform.parent.gameObject, pool.availablePool);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void DemonComesAtItsHourWithItsDialogueAndKillsThePlayerItSeesLeavingFootprintsOnItsWay()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            // The seventh doll's hour: its spirit, the demon's pool, turns on and the hour's event plays its dialogue
            gm.pool_Demon.SetActive(true);
            // The hour's number is passed straight to the circle's scripted hour behaviour.
            gm.nineSideGram.ScriptedHourBehaviour(7);
            DialogSystemScript dialogs = DialogSystemScript.instance;
            Assert.Equal(dialogs.dialogSubtitleReferenceData[3].dialogSoundBank.soundToPlay[1], dialogs.dialogAudioSource.clip);
            // The search takes inactive children too, since the demon starts hidden; there must be
            // exactly one.
            DemonSpiritBehaviour demon = gm.pool_Demon.GetComponentsInChildren<DemonSpiritBehaviour>(true).Single();
            // It turns on within 7 s.
            Assert.True(EngineHost.RunUntil(() => demon.gameObject.activeSelf, 7f));
            Transform spawnPoints = gm.pool_Demon.GetComponent<DemonPoolScript>().spawnPosGroup.transform;
            // It must stand within 0.1 m of one of the children of its pool's spawn group.
            Assert.Contains(spawnPoints.Cast<Transform>(), p => Vector3.Distance(p.position, demon.transform.position) < 0.1f);

            // Once it walks, the player steps into its way, 4 m ahead in its sight where its way lies open (no wall,
            // no candle's glow), and again should it turn off before it has seen him: it chases and catches him,
            // leaving footprints on its way
            NavMeshAgent agent = demon.GetComponent<NavMeshAgent>();
            DemonVisionScript vision = demon.GetComponentInChildren<DemonVisionScript>();
            Assert.True(EngineHost.RunUntil(() =>
            {
                // Each frame it is walking, not yet seeing him, and with nothing on its raycast
                // layer within 5 m ahead, he is put 4 m before it. The 5 m ray covers that spot
                // with room to spare. Should it turn off before it sees him, this repeats on its
                // new way.
                if (agent.velocity.sqrMagnitude > 0.1f && !vision.IsPlayerInSight() && !Physics.Raycast(new Ray(vision.transform.position, demon.transform.forward), 5f, vision.raycastLayer))
                {
                    GameManager.playerObject.transform.position = demon.transform.position + demon.transform.forward * 4f;
                }
                return GameManager.playerBehaviourScript.playerGetCatch;
            }, demon.startingIdleTime + 20f));
            // Its catch drops his bravery right to the minimum.
            Assert.Equal(GameManager.playerSS.minimunBraveryGetReduce, GameManager.playerSS.braveryData.currentBravery);
            FootprintScript[] footprints = demon.GetComponentInChildren<FootprintGeneratorManager>().footprintPoolGameobject.GetComponentsInChildren<FootprintScript>();
            // The footprints must be at least two, with both a left and a right foot among them.
            Assert.True(footprints.Length >= 2);
            Assert.Contains(footprints, f => f.footprintDirection == FootprintPoolScript.FootprintDirection.Left);
            Assert.Contains(footprints, f => f.footprintDirection == FootprintPoolScript.FootprintDirection.Right);
            // He must die within its kill duration plus half a second.
            Assert.True(EngineHost.RunUntil(() => GameManager.playerSS.playerDead, demon.killDuration + 0.5f));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void DemonRespawnedWhileItsFootprintsShowLeavesEachNewOneWhereItStepped()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // Its pool on, the demon comes and walks its way leaving footprints; twice the cheat mode's key 8 sends it
            // back while they show, and each time it comes again
            GameManager.GMSelf.pool_Demon.SetActive(true);
            DemonSpiritBehaviour demon = GameManager.GMSelf.pool_Demon.GetComponentsInChildren<DemonSpiritBehaviour>(true).Single();
            Transform footprints = demon.GetComponentsInChildren<FootprintGeneratorManager>(true).Single().footprintPoolGameobject.transform;
            // There are three comings in all; each waits for at least two footprints. The first
            // two are sent back with keypad 8, which must clear every footprint at once.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(EngineHost.RunUntil(() => footprints.GetComponentsInChildren<FootprintScript>().Length >= 2, 15f));
                if (i < 2)
                {
                    World.Press(KeyCode.Keypad8);
                    Assert.Empty(footprints.GetComponentsInChildren<FootprintScript>());
                }
            }

            // Each footprint stays where it was left until it fades
            System.Collections.Generic.Dictionary<FootprintScript, Vector3> shown = new System.Collections.Generic.Dictionary<FootprintScript, Vector3>();
            // The check must never come true over 5 s. It compares each footprint with where it
            // stood the frame before, and skips one seen for the first time.
            Assert.False(EngineHost.RunUntil(() =>
            {
                FootprintScript[] now = footprints.GetComponentsInChildren<FootprintScript>();
                bool moved = now.Any(f => shown.TryGetValue(f, out Vector3 at) && at != f.transform.position);
                shown = now.ToDictionary(f => f, f => f.transform.position);
                return moved;
            }, 5f));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void DemonWhoseCandleWentOutWhileItWaitedBlowsOutTheNextItSees()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // The player hides in the locker (north to the wall, along it, and in); the demon walks its way
            House.WalkTo(new Vector3(0f, 0f, 19.5f), 0.2f);
            House.WalkTo(new Vector3(4f, 0f, 19.5f), 0.2f);
            House.Look(new Vector3(4f, GameManager.playerCamera.transform.position.y, 10f));
            Input.SetKey(KeyCode.W, true);
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.player_Hiding, 3f));
            Input.SetKey(KeyCode.W, false);
            // The demon's pool is turned on only once he hides, so it walks without him in its
            // sight.
            GameManager.GMSelf.pool_Demon.SetActive(true);
            DemonSpiritBehaviour demon = GameManager.GMSelf.pool_Demon.GetComponentInChildren<DemonSpiritBehaviour>(true);
            NavMeshAgent agent = demon.GetComponent<NavMeshAgent>();
            Assert.True(EngineHost.RunUntil(() => agent.enabled && agent.velocity.sqrMagnitude > 0.1f, 15f));
            CandlesBehaviour first = GameManager.GMSelf.candleSpawnManager.spawnedCandle[0].GetComponent<CandlesBehaviour>();
            CandlesBehaviour next = GameManager.GMSelf.candleSpawnManager.spawnedCandle[1].GetComponent<CandlesBehaviour>();

            // A lit candle in its way: it stops before it to blow it out, and the candle goes out first
            InItsWay(demon, first);
            Assert.True(EngineHost.RunUntil(() => agent.isStopped, 3f));
            // The candle is put out here while the demon waits before it, so the candle it waited
            // for goes out before it can blow it.
            first.OffFire();

            // It walks on; the next lit candle in its way is blown out after its wait
            Assert.True(EngineHost.RunUntil(() => !agent.isStopped, 1f));
            InItsWay(demon, next);
            // The next candle gets the demon's blow-out wait plus 5 s to go out.
            Assert.True(EngineHost.RunUntil(() => !next.IsFireOn(), demon.timeBeforeBlowOutCandle + 5f));

            // Restarted (the cheat mode's keypad 8) while it waits before a candle, it comes again and blows out the
            // next lit candle in its way
            Assert.True(EngineHost.RunUntil(() => !agent.isStopped, 1f));
            InItsWay(demon, first);
            Assert.True(EngineHost.RunUntil(() => agent.isStopped, 3f));
            // Keypad 8 is pressed while the agent is still stopped before the candle.
            World.Press(KeyCode.Keypad8);
            Assert.True(EngineHost.RunUntil(() => agent.enabled && agent.velocity.sqrMagnitude > 0.1f, 15f));
            InItsWay(demon, next);
            Assert.True(EngineHost.RunUntil(() => !next.IsFireOn(), demon.timeBeforeBlowOutCandle + 5f));
        }

        [Fact]
        public void DemonThatChasesThePlayerFromItsCandleBlowsItOutOnceHeIsGoneThenHuntsOnChasingWithItsSoundEachTime()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager.GMSelf.pool_Demon.SetActive(true);
            DemonSpiritBehaviour demon = GameManager.GMSelf.pool_Demon.GetComponentInChildren<DemonSpiritBehaviour>(true);
            NavMeshAgent agent = demon.GetComponent<NavMeshAgent>();
            SpiritChasingSoundEventScript chaseSound = SpiritChasingSoundEventScript.spiritChasingSoundEvent;
            // The stopping distance is taken before any chase, to check that it is put back
            // afterwards.
            float stoppingDistance = agent.stoppingDistance;
            Assert.True(EngineHost.RunUntil(() => agent.enabled && agent.velocity.sqrMagnitude > 0.1f, 15f));
            CandlesBehaviour candle = GameManager.GMSelf.candleSpawnManager.spawnedCandle[0].GetComponent<CandlesBehaviour>();

            // It stops before a lit candle to blow it out, so near that its eyes are within the candle's glow (which
            // would stand between them and the player); the player steps into its sight beside it: it chases him
            InItsWay(demon, candle, 2f);
            Assert.True(EngineHost.RunUntil(() => agent.isStopped, 3f));
            Transform player = GameManager.playerObject.transform;
            Vector3 away = player.position;
            // He stands 4 m ahead and 1.5 m to its right, off the line through the glow.
            player.position = demon.transform.position + demon.transform.forward * 4f + demon.transform.right * 1.5f;
            Assert.True(EngineHost.RunUntil(() => demon.animator.GetBool("Chase"), 3f));
            // While it chases, the mixer is on its second snapshot; otherwise it is on its first.
            Assert.Same(chaseSound.spiritChasingMixerSnapshot[1], chaseSound.spiritChasingAudioMixer.currentSnapshot);

            // He is gone: its chase ends, and it goes back to the candle and blows it out
            player.position = away;
            Assert.True(EngineHost.RunUntil(() => !demon.animator.GetBool("Chase"), 1f));
            // Its chase must leave the agent's stopping distance as it was before.
            Assert.Equal(stoppingDistance, agent.stoppingDistance);
            Assert.Same(chaseSound.spiritChasingMixerSnapshot[0], chaseSound.spiritChasingAudioMixer.currentSnapshot);
            Assert.True(EngineHost.RunUntil(() => !candle.IsFireOn(), demon.timeBeforeBlowOutCandle + 5f));

            // It leaves the dark candle; seen again, it chases him. He runs off, glimpsed on his way (it makes for that
            // spot) but then behind it, out of its sight: where it last saw him its chase and its sound end, and seen
            // once more it chases him with its sound again
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(demon.transform.position, candle.transform.position) > 4f, 10f));
            player.position = demon.transform.position + demon.transform.forward * 4f + demon.transform.right * 1.5f;
            Assert.True(EngineHost.RunUntil(() => demon.animator.GetBool("Chase"), 3f));
            player.position = away;
            // One frame away from its sight lets it mark where it last saw him, and its agent
            // heads there.
            EngineHost.Frame();
            // He is put 10 m behind it, opposite the way its agent is heading, so he is out of its
            // sight.
            player.position = demon.transform.position - (agent.destination - demon.transform.position).normalized * 10f;
            Assert.True(EngineHost.RunUntil(() => !demon.animator.GetBool("Chase"), 8f));
            Assert.Same(chaseSound.spiritChasingMixerSnapshot[0], chaseSound.spiritChasingAudioMixer.currentSnapshot);
            DemonVisionScript vision = demon.GetComponentInChildren<DemonVisionScript>();
            Assert.True(EngineHost.RunUntil(() =>
            {
                if (agent.velocity.sqrMagnitude > 0.1f && !vision.IsPlayerInSight() && !Physics.Raycast(new Ray(vision.transform.position, demon.transform.forward), 5f, vision.raycastLayer))
                {
                    player.position = demon.transform.position + demon.transform.forward * 4f;
                }
                return demon.animator.GetBool("Chase");
            }, 15f));
            Assert.Same(chaseSound.spiritChasingMixerSnapshot[1], chaseSound.spiritChasingAudioMixer.currentSnapshot);
        }

        /// <summary>The candle lit afresh (one lit at random burns from the start), brought from out of the demon's
        /// sight to 3 m (or as far as given) ahead of it.</summary>
        private static void InItsWay(DemonSpiritBehaviour demon, CandlesBehaviour candle, float ahead = 3f)
        {
            // The candle is moved 50 m below first, and a tenth of a second passes, so the demon
            // loses it from sight.
            candle.transform.position = Vector3.down * 50f;
            EngineHost.Run(0.1f);
            // Off, then on: the candle ends up lit afresh, whether or not it was burning before.
            candle.OffFire();
            candle.OnFire();
            // It is placed half a metre up, on the demon's forward line.
            candle.transform.position = demon.transform.position + demon.transform.forward * ahead + Vector3.up * 0.5f;
        }

        [Fact]
        public void EngagingSpiritStalksInBurstsFreezesFilmedShowsItsHintKillsAndIsPlacedAgainOnTheRetry()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // The first hour's doll turns it on; it is placed 5 s later at one of its points
            UnlockPhoneCamera();
            EngagingSpawningManager pool = GameManager.GMSelf.pool_Engaging.GetComponent<EngagingSpawningManager>();
            EngagingSpiritsScript spirit = pool.engagingScript;
            NavMeshAgent agent = spirit.GetComponent<NavMeshAgent>();
            // It has 6 s to be placed: its 5 s delay plus a second.
            Assert.True(EngineHost.RunUntil(() => spirit.gameObject.activeSelf, 6f));
            Assert.True(AtASpawnPoint(pool, spirit));
            float far = Distance(spirit);

            // It stalks the player in bursts: between its moves it stands still
            Assert.True(EngineHost.RunUntil(() => agent.isStopped, spirit.moving_MaxDuration + 0.5f));
            // In even its shortest move, the spirit closes by its agent speed times
            // moving_MinDuration, less half a metre.
            Assert.True(Distance(spirit) < far - spirit.moving_MinDuration * agent.speed + 0.5f);
            Vector3 paused = spirit.transform.position;
            // It stays put for at least its shortest idle, less half a second.
            EngineHost.Run(spirit.IDLE_MinDuration - 0.5f);
            Assert.Equal(paused, spirit.transform.position);

            // The player comes near it, facing it: filmed with the phone it freezes within its reach, scares him, and
            // its page of the spirit book shows
            Transform player = GameManager.playerObject.transform;
            // This is the flat direction from the spirit towards x 0, z 5. He is put along it,
            // half a metre inside its attack distance.
            Vector3 inwards = new Vector3(-paused.x, 0f, 5f - paused.z).normalized;
            player.position = paused + inwards * (spirit.distanceToStartToAttack - 0.5f);
            // The turn needed to face back at the spirit, as the difference from his current
            // heading.
            Look(Mathf.Atan2(-inwards.x, -inwards.z) * Mathf.Rad2Deg - player.eulerAngles.y, 0f);
            float bravery = GameManager.playerSS.braveryData.currentBravery;
            Input.SetKey(KeyCode.Mouse1, true);
            // Filmed through a whole longest idle, it must still be stopped within 0.1 m of where
            // it paused.
            EngineHost.Run(spirit.IDLE_MaxDuration);
            Assert.True(agent.isStopped);
            Assert.True(Vector3.Distance(paused, spirit.transform.position) < 0.1f);
            Assert.True(GameManager.playerSS.braveryData.currentBravery < bravery);
            Assert.True(EngineHost.RunUntil(() => HintSystemScript.instance.hintData.activated_Engaging, 2f));
            Assert.True(HintSystemScript.instance.hintPanel.activeSelf);
            World.Press(KeyCode.Mouse0);
            Input.SetKey(KeyCode.Mouse1, false);

            // Left alone it reaches and kills him; the retry places it anew
            Assert.True(EngineHost.RunUntil(() => GameManager.playerSS.playerDead, 10f));
            Assert.True(EngineHost.RunUntil(() => GameManager.GMSelf.defeatUI.activeSelf, 5f));
            // Press returns whether the Retry button could be pressed.
            Assert.True(World.Find<UnityEngine.UI.Button>("Retry").Press());
            EngineHost.Frame();
            Assert.True(AtASpawnPoint(pool, spirit));
            // Placed anew, it stands more than a metre beyond its attack distance.
            Assert.True(Distance(spirit) > spirit.distanceToStartToAttack + 1f);
            Assert.False(GameManager.playerBehaviourScript.playerGetCatch);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        private static bool AtASpawnPoint(EngagingSpawningManager pool, Component spirit)
        {
            // It counts as placed when it is within 0.6 m of any child of the spawning pool.
            return pool.spawningPool.Cast<Transform>().Any(p => Vector3.Distance(p.position, spirit.transform.position) < 0.6f);
        }

        [Theory]
        [InlineData("Chasing", true)]
        [InlineData("Chasing", true, true)]
        [InlineData("Chasing", false)]
        [InlineData("Awakening", true)]
        [InlineData("Demon", true)]
        public void ABucketThePlayerBumpsIsHeardByTheSpiritsWithinTheirHearingAndTheyGoToIt(string kind, bool withinHearing, bool demonUnlisted = false)
        {
            World.Reset();
            World.StartNight("Nightmare");
            KnockingSoundControl bucket = World.Find<KnockingSoundControl>("Bucket");
            Vector3 knock = bucket.transform.position;
            // The chasing spirit comes 20 m ahead of the player: facing north from 3 m south of the bucket, it stands
            // within a bump's hearing of it; turned 30 degrees east at his start, beyond it. The others hear across the house.
            if (kind == "Chasing" && withinHearing)
            {
                // He starts 1 m west and 3 m south of the bucket, at floor height, facing 20 m
                // north.
                House.WalkTo(knock - new Vector3(1f, knock.y, 3f), 0.2f);
                House.Look(knock + Vector3.forward * 20f);
            }
            else if (kind == "Chasing")
            {
                // Turned 30° east, the spawn point ahead of him ends up beyond a bump's hearing.
                Look(30f, 0f);
            }
            Component spirit = HearingSpirit(kind, knock);
            AISoundHearingManager hearing = AISoundHearingManager.managerSelf;
            // The demon, first on the manager's list, taken off it: the spirits listed after it hear as before
            if (demonUnlisted)
            {
                AISoundHearingManager.RemoveObjectCanHearSound(GameManager.GMSelf.pool_Demon.GetComponent<DemonPoolScript>().demonObject);
            }
            // The one hearing entry whose object is the spirit or holds it.
            AIHearingDetail ears = hearing.objectHearingDetails.Single(d => spirit.transform.IsChildOf(d.AI_Object.transform));

            // He walks into the bucket: it knocks as loud as the bump, heard as far as that loudness and the ears reach
            House.Look(new Vector3(knock.x, GameManager.playerCamera.transform.position.y, knock.z));
            Input.SetKey(KeyCode.W, true);
            Assert.True(EngineHost.RunUntil(() => bucket.audioSource.isPlaying, 5f));
            Input.SetKey(KeyCode.W, false);
            // For instance, a loudness of 1 over a range of 10, at volume 0.5, gives 0.5 m; with a
            // hearing power of 5 the reach is 5.5 m.
            float reach = hearing.baseImpactLoudness / hearing.baseImpactRange * bucket.audioSource.volume * 10f + ears.hearingPower;
            float away = Vector3.Distance(ears.AI_Object.transform.position, knock);
            // The setup puts the spirit within or beyond that reach, as the case says.
            Assert.Equal(withinHearing, away <= reach);

            // Where it knocked: the bump may have pushed it a little first
            knock = bucket.transform.position;
            NavMeshAgent agent = spirit.GetComponent<NavMeshAgent>();
            // A spirit with no NavMeshAgent is taken to be the chasing one, and its state shows
            // whether it goes to the sound.
            bool goes = agent != null ? Vector3.Distance(agent.destination, knock) < 0.3f
                : ((ChasingSpiritBehaviour)spirit).chasingState == ChasingSpiritBehaviour.ChasingState.Move_To_Hearing_Point;
            Assert.Equal(withinHearing, goes);
            away = Vector3.Distance(spirit.transform.position, knock);
            // On its way (it may stop a moment, as the demon does at a shut door), or not
            Assert.Equal(withinHearing, EngineHost.RunUntil(() => Vector3.Distance(spirit.transform.position, knock) < away - 0.5f, withinHearing ? 3f : 0.5f));
            if (kind == "Chasing" && withinHearing)
            {
                // The player by the knock comes into its view ahead: it rushes him and catches him
                Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.playerGetCatch, 3f));
            }
            else if (spirit is AwakeningSpiritBehaviour awakening)
            {
                // Still away from it when its time to follow a sound is up, it gives up and walks on its way
                Assert.True(EngineHost.RunUntil(() => Vector3.Distance(agent.destination, knock) > 0.3f, awakening.awakeningData.followHearingPointDuration));
                // At that point it is still more than a metre beyond its stopping distance from
                // the knock.
                Assert.True(Vector3.Distance(spirit.transform.position, knock) > agent.stoppingDistance + 1f);
            }
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void AwakeningSpiritComingToAKnockChasesThePlayerWhoFilmsItAndCatchesHim()
        {
            World.Reset();
            World.StartNight("Nightmare");
            UnlockPhoneCamera();
            KnockingSoundControl bucket = World.Find<KnockingSoundControl>("Bucket");
            Vector3 knock = bucket.transform.position;
            AwakeningSpiritBehaviour spirit = (AwakeningSpiritBehaviour)HearingSpirit("Awakening", knock);

            // He walks into the bucket, and steps 4 m west of it to film the spirit that comes to its knock
            House.Look(new Vector3(knock.x, GameManager.playerCamera.transform.position.y, knock.z));
            Input.SetKey(KeyCode.W, true);
            Assert.True(EngineHost.RunUntil(() => bucket.audioSource.isPlaying, 5f));
            Input.SetKey(KeyCode.W, false);
            // He stands 4 m west of the bucket and looks 1.5 m above the spirit's feet.
            House.WalkTo(knock - new Vector3(4f, 0f, 0f), 0.2f);
            House.Look(spirit.transform.position + Vector3.up * 1.5f);
            Input.SetKey(KeyCode.Mouse1, true);
            // Its page of the spirit book shows once he has filmed it a while
            Assert.True(EngineHost.RunUntil(() => HintSystemScript.instance.hintPanel.activeSelf, 10f));
            World.Press(KeyCode.Mouse0);

            // Seeing him, it chases him down
            Assert.True(EngineHost.RunUntil(() => GameManager.playerBehaviourScript.playerGetCatch, 10f));
            Input.SetKey(KeyCode.Mouse1, false);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(6f, 0f, false, true)]
        [InlineData(10f, 0f, false, false)]
        [InlineData(6f, 90f, false, false)]
        [InlineData(6f, -50f, true, false)]
        public void SpiritSightSeesThePlayerOnlyWithinItsRangeAndFieldOfViewWithNothingBetween(float distance, float bearing, bool behindAWall, bool seen)
        {
            World.Reset();
            World.StartNight("Nightmare");
            // The sister of the last hour, brought out (as the cheat mode does), standing a while where she first appears
            GameManager.GMSelf.pool_HideAndSeek.SetActive(true);
            HideAndSeekSpiritBehaviour sister = GameManager.GMSelf.pool_HideAndSeek.GetComponentInChildren<HideAndSeekSpiritBehaviour>();
            SpiritSpecialBehaviour.SpiritSightDetectionScript sight = sister.GetComponentInChildren<SpiritSpecialBehaviour.SpiritSightDetectionScript>();
            EngineHost.Run(0.5f);
            // Half a second in, she must not yet have him in range.
            Assert.False(sight.playerInRange);

            // The player where she looks, or aside, near or far, or beyond the house's wall
            Vector3 way = Quaternion.Euler(0f, bearing, 0f) * sight.transform.forward;
            bool blocked = Physics.Raycast(new Ray(sight.transform.position, way), out RaycastHit hit, distance, GameManager.rayCastLayerExceptFlashlight);
            // The wall case holds only if the first hit within that distance is tagged wall; the
            // other cases must hit nothing tagged wall.
            Assert.Equal(behindAWall, blocked && hit.collider.CompareTag("wall"));
            // He is put along that way from her own position, not from her sight's position.
            GameManager.playerObject.transform.position = sister.transform.position + way * distance;

            Assert.Equal(seen, EngineHost.RunUntil(() => sight.playerInSight, 0.5f));
            // Range depends only on distance against the view collider's radius, whatever the
            // bearing or wall.
            Assert.Equal(distance < sight.viewCol.radius, sight.playerInRange);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void NoiseAgentsComeAroundThePlayerWithinTheirSpawnArc()
        {
            World.Reset();
            World.StartNight("Nightmare");
            NoiseAgentPoolScript pool = NoiseAgentPoolScript.instance;
            Transform player = GameManager.playerObject.transform;
            // Three sent in turn, each comes within its arc: up to 270 degrees round from north, through east
            for (int i = 0; i < 3; i++)
            {
                NoiseAgentScript[] before = pool.GetComponentsInChildren<NoiseAgentScript>();
                pool.Spawn(false);
                // GetComponentsInChildren skips inactive children, so an agent taken back from the
                // pool shows up as new. Each Spawn must bring out exactly one.
                Vector3 around = pool.GetComponentsInChildren<NoiseAgentScript>().Except(before).Single().transform.position - player.position;
                // The bearing is clockwise from north, in [0, 360). Due west gives 270 and passes;
                // north-west gives 315 and fails. The extra degree allows for rounding.
                Assert.InRange(Mathf.Repeat(Mathf.Atan2(around.x, around.z) * Mathf.Rad2Deg, 360f), 0f, 271f);
            }
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData("Floor")]
        [InlineData("wall")]
        [InlineData("")]
        public void NoiseAgentDriftsAndKnocksOnTheFloorOrAWallWithItsBankElseEndsItsLifeAndReturnsToItsPool(string knocks)
        {
            World.Reset();
            World.StartNight("Nightmare");
            NoiseAgentPoolScript pool = NoiseAgentPoolScript.instance;
            NoiseAgentScript[] before = pool.GetComponentsInChildren<NoiseAgentScript>();
            pool.Spawn(false);
            NoiseAgentScript agent = pool.GetComponentsInChildren<NoiseAgentScript>().Except(before).Single();
            Transform player = GameManager.playerObject.transform;
            Vector3 around = agent.transform.position - player.position;
            // It comes 10 m away on the ground, give or take 1.25 m.
            Assert.InRange(new Vector3(around.x, 0f, around.z).magnitude, 10f - 1.25f, 10f + 1.25f);
            // The moment: sent to the player's right, lifted to 1.25 m, its random heading down to the floor, to the
            // nearest wall, or up and away; no special knock, and a slower drift, this time
            Vector3 start = player.position + player.right * 10f + Vector3.up * 1.25f;
            Vector3 heading = Vector3.up;
            if (knocks == "Floor")
            {
                heading = Vector3.down;
            }
            else if (knocks == "wall")
            {
                Bounds wall = GameObject.FindGameObjectsWithTag("wall").Select(w => w.GetComponent<Collider>().bounds).OrderBy(w => w.SqrDistance(start)).First();
                // The heading runs flat to the nearest point of that wall's bounds in x and z.
                heading = new Vector3(Mathf.Clamp(start.x, wall.min.x, wall.max.x) - start.x, 0f, Mathf.Clamp(start.z, wall.min.z, wall.max.z) - start.z);
            }
            agent.transform.position = start;
            agent.transform.rotation = Quaternion.LookRotation(heading);
            // With a zero chance of a special noise, the knock can only come from its floor or
            // wall bank.
            agent.chanceToUseSpecialNoiseList = 0f;
            agent.moveSpeed = 0.6f;
            EngineHost.Run(0.5f);
            // At 0.6 m/s, half a second takes it 0.3 m along its heading, to one decimal.
            Assert.Equal(agent.moveSpeed * 0.5f, Vector3.Dot(agent.transform.position - start, heading.normalized), 1);

            // Its knock, from the bank of what it hit, sounds where that stands; then it is back in its pool
            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, agent.life_Span_in_seconds));
            // Unity names the temporary source of a clip played at a point "One shot audio"; the
            // last one still playing is taken.
            AudioSource knock = EngineHost.AllComponents<AudioSource>().LastOrDefault(s => s.name == "One shot audio" && s.isPlaying);
            // Heading up, it hits nothing and knocks not at all.
            Assert.Equal(knocks != "", knock != null);
            if (knock != null)
            {
                SoundBankScript bank = knocks == "Floor" ? agent.floorSound : agent.wallSound;
                Assert.Contains(knock.clip, bank.soundToPlay);
                // The knock must sound exactly where an object with that tag stands.
                Assert.Equal(knocks, GameObject.FindGameObjectsWithTag(knocks).Single(o => o.transform.position == knock.transform.position).tag);
            }
            Assert.Equal(pool.transform, agent.transform.parent);
            // Back in its pool, it sits at the pool's own position.
            Assert.Equal(Vector3.zero, agent.transform.localPosition);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        /// <summary>A spirit that hears, from its pool as the night brings it, going about its way (the demon, till
        /// it walks within 20 m of the knock and into the player's area, where walking in turns it to patrol).</summary>
        private static Component HearingSpirit(string kind, Vector3 knock)
        {
            GameManager gm = GameManager.GMSelf;
            switch (kind)
            {
                case "Chasing":
                    gm.pool_Chasing.SetActive(true);
                    gm.pool_Chasing.GetComponent<ChasingGhostPoolScript>().Spawn(false);
                    // The chasing spirit gets a second to settle, the awakening one 7.5 s.
                    EngineHost.Run(1f);
                    return gm.pool_Chasing.GetComponentInChildren<ChasingSpiritBehaviour>();
                case "Awakening":
                    gm.pool_awakening.SetActive(true);
                    gm.pool_awakening.GetComponent<AwakeningSpiritPoolScript>().Spawn(false);
                    EngineHost.Run(7.5f);
                    return gm.pool_awakening.GetComponentInChildren<AwakeningSpiritBehaviour>();
                default:
                    gm.pool_Demon.SetActive(true);
                    DemonSpiritBehaviour demon = gm.pool_Demon.GetComponentsInChildren<DemonSpiritBehaviour>(true).Single();
                    NavMeshAgent agent = demon.GetComponent<NavMeshAgent>();
                    // The demon must start walking within 12 s.
                    Assert.True(EngineHost.RunUntil(() => agent.enabled && agent.velocity.sqrMagnitude > 0.1f, 12f));
                    Bounds area = World.Find<DemonColliderScript>("Demon Area").GetComponent<Collider>().bounds;
                    // It gets up to 120 s to come within 20 m of the knock and inside the area.
                    // The point tested is a metre above its feet, to fall within the area's box.
                    Assert.True(EngineHost.RunUntil(() => Vector3.Distance(demon.transform.position, knock) < 20f && area.Contains(demon.transform.position + Vector3.up), 120f));
                    return demon;
            }
        }

        #region Player
        /// <summary>Drops the first hour's doll on the circle, which gives the phone its camera, and picks it.</summary>
        private static void UnlockPhoneCamera()
        {
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            // The doll is dropped on the collider of the circle's first candle.
            doll.transform.position = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform.position;
            // Up to 15 s for the phone to gain its camera.
            Assert.True(EngineHost.RunUntil(() => GameManager.playerAnimation.phoneFunction.camera, 15f));
            World.Press(KeyCode.Alpha1);
        }

        /// <summary>Holds W this long.</summary>
        private static void Walk(float seconds)
        {
            Input.SetKey(KeyCode.W, true);
            EngineHost.Run(seconds);
            Input.SetKey(KeyCode.W, false);
        }

        /// <summary>Turns the view by these angles with the mouse (right and up are positive).</summary>
        private static void Look(float yaw, float pitch)
        {
            float sensitivity = GameManager.fpsController.mouseLook.XSensitivity;
            // The mouse move is divided by the look's sensitivity so the view turns by the angles
            // given. The pitch uses the X sensitivity too.
            Input.MoveMouse(yaw / sensitivity, pitch / sensitivity);
            EngineHost.Frame();
        }

        private static float Distance(Component spirit)
        {
            Vector3 d = spirit.transform.position - GameManager.playerObject.transform.position;
            // Height is dropped, so a spirit's height does not add to its distance from him.
            d.y = 0f;
            return d.magnitude;
        }
        #endregion
    }
}
