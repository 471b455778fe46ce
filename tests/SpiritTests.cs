// Spirit jobs: director heat -> build-up state and spawn, doll drop -> hour's pool, Awakening catch and tap contest, candle kill.
using System.Linq;
using Example.Scenes;
using SpiritSpecialBehaviour;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    public class SpiritTests
    {
        /// <summary>
        /// Only situation 2, the soft encounter, is run, once with each pool.
        /// </summary>
        [Theory]
        [InlineData(2, false)]
        [InlineData(2, true)]
        public void DirectorHeatPastAThresholdEntersThatStateAndSpawnsFromItsPieChart(int situation, bool lastSpiritOnly)
        {
            World.Reset();
            World.StartNight("Nightmare");
            DirectorSystemScript director = DirectorSystemScript.directorSystem;
            // Inspector values: no heat of its own, no false alarm, every spawn brings a spirit; the awakening pool (the
            // first spirit of the pie charts) is on, or only the chasing pool (their last)
            director.globalHeatValue = 0f;
            director.BS.percentageOfFalseAlarm = 0f;
            foreach (PieChart chart in new[] { director.softBuildUpChance, director.hardBuildUpChance, director.softEncounterChance, director.hardEncounterChance })
            {
                chart.spawn_ChanceToSpawnSpiritWithAgent = 100;
            }
            GameObject pool = lastSpiritOnly ? GameManager.GMSelf.pool_Chasing : GameManager.GMSelf.pool_awakening;
            pool.SetActive(true);
            float[] thresholds = { director.softBuildUp, director.hardBuildUp, director.softEncounter, director.hardEncounter };
            // -1 matches no state, so the wait below ends only when the director picks one.
            director.situationNumber = -1;
            // Heat half a unit past the chosen threshold. The index follows the thresholds array,
            // so 2 is the soft encounter.
            director.currentHeat = thresholds[situation] + 0.5f;

            Assert.True(EngineHost.RunUntil(() => director.situationNumber != -1, 12f));

            Assert.Equal(situation, director.situationNumber);
            Assert.Equal(1, lastSpiritOnly ? pool.GetComponentsInChildren<ChasingSpiritBehaviour>().Length : pool.GetComponentsInChildren<AwakeningSpiritBehaviour>().Length);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void DirectorPieChartGivesEachAgentAsManyDrawsAsItsChance()
        {
            World.Reset();
            World.StartNight("Nightmare");
            // With the director paused, its own spawns cannot add agents, and Single() below finds
            // only the one this draw made.
            GameManager.pauseDirector = true;
            DirectorSystemScript director = DirectorSystemScript.directorSystem;
            PieChart chart = director.softEncounterChance;

            // The draw just past the other agents' chances is the first of the last slice: the explode agent's
            chart.SpawnRelatedField(chart.GetTotalPercentage() - chart.ExplodeAgentData.spawnChance);

            // Single() throws if the draw made no agent or more than one.
            AgentBasicBehavior agent = director.agentPooling.GetComponentsInChildren<AgentBasicBehavior>().Single();
            Assert.True(agent.GetComponentInChildren<ExplodeAgentBehavior>().enabled);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void DirectorTakesTheHeatOfAKeyPressFromThePressesBeforeItNotFromTheirReleases()
        {
            World.Reset();
            World.StartNight("Nightmare");
            DirectorSystemScript director = DirectorSystemScript.directorSystem;
            // Two keys the game leaves alone, tapped half a second apart
            World.Press(KeyCode.J);
            EngineHost.Run(0.5f);
            World.Press(KeyCode.K);
            EngineHost.Run(0.5f);
            float heat = director.currentHeat;
            EngineHost.Frame();
            float idle = director.currentHeat - heat;

            // K pressed again: the director weighs it by the last two presses, a new key after a pause (7.5 a second,
            // where no key held takes 0.1), not by K's release just after its press (the same key at once: 10)
            Input.SetKey(KeyCode.K, true);
            heat = director.currentHeat;
            EngineHost.Frame();
            // The release is set after the measured frame, so that frame never sees it.
            Input.SetKey(KeyCode.K, false);
            // The per-second figure holds only if the idle frame and the pressed frame last as
            // long as Time.deltaTime. Subtracting the pressed frame's change from the idle frame's
            // removes whatever the director adds each frame regardless of input.
            Assert.Equal(7.5f + 0.1f, (idle - (director.currentHeat - heat)) / Time.deltaTime, 1);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void DroppingEachHoursDollTurnsOnThatHoursSpiritPool()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager gm = GameManager.GMSelf;
            NineSideGramBehaviour circle = Object.FindObjectOfType<NineSideGramBehaviour>();
            GameObject[] dolls = ItemSpawnManagerScript.instance.itemFindList.ToArray();
            Assert.False(gm.pool_Engaging.activeSelf);

            // The first hour's doll turns on the engaging spirit, the second hour's the awakening spirits
            dolls[0].transform.position = circle.Candle[0].candleCollider.transform.position;
            Assert.True(EngineHost.RunUntil(() => gm.pool_Engaging.activeSelf, 2f));
            // The next hour's pool must still be off, so each drop turns on only its own hour's
            // pool.
            Assert.False(gm.pool_awakening.activeSelf);
            EngineHost.Run(3f);
            dolls[1].transform.position = circle.Candle[1].candleCollider.transform.position;
            Assert.True(EngineHost.RunUntil(() => gm.pool_awakening.activeSelf, 2f));
            Assert.False(gm.pool_peekaboo.activeSelf);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(true, true)]
        [InlineData(false, false)]
        [InlineData(false, true)]
        public void AwakeningCatchIsEscapedByTappingElseACharmOrDeath(bool taps, bool charm)
        {
            World.Reset();
            World.StartNight("Nightmare");
            PlayerStatusScript status = GameManager.playerSS;
            PlayerInventoryStatus.LuckyCharm charms = GameManager.playerInventoryStatus.luckyCharm;
            if (charm)
            {
                charms.IncreaseCharm();
            }
            AwakeningSpiritBehaviour spirit = WalkingAwakeningSpirit();
            GameObject model = spirit.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
            int cameraOnly = LayerMask.NameToLayer("Camera View Only Layer");
            Assert.Equal(cameraOnly, model.layer);
            ActionTappingScript tapping = spirit.GetComponent<ActionTappingScript>();
            float bravery = status.braveryData.currentBravery;

            // The player stands in its way: it waits in silence, then grabs him and shows itself to the eye
            StandInFrontOf(spirit, 1.5f);
            Assert.True(EngineHost.RunUntil(() => tapping.enabled, 8f));
            Assert.True(GameManager.playerBehaviourScript.playerGetCatch);
            Assert.Equal(LayerMask.NameToLayer(spirit.GetComponent<LayerChanger>().targetLayerName), model.layer);
            if (taps)
            {
                for (int i = 0; i < tapping.tapsRequired; i++)
                {
                    World.Press(KeyCode.Mouse0);
                }
            }
            // The wait runs a second past the time limit, so an untapped catch can end by timeout.
            Assert.True(EngineHost.RunUntil(() => !GameManager.playerBehaviourScript.playerGetCatch, tapping.timeLimit + 1f));

            bool dies = !taps && !charm;
            Assert.Equal(dies, status.playerDead);
            // Escaping costs bravery down to the minimum unless the charm is whole; losing spends the charm
            float expected = dies ? 0f : taps && !charm ? status.minimunBraveryGetReduce : bravery;
            // The range is lopsided: it allows up to 0.2 above the expected value. A death expects
            // 0 and accepts 0 to 0.2.
            Assert.InRange(status.braveryData.currentBravery, expected - 0.01f, expected + 0.2f);
            Assert.Equal(charm && taps ? 1 : 0, charms.completedCharm);
            // The burning charm shows only when a charm was spent on a lost contest.
            Assert.Equal(charm && !taps, LuckyCharmManager.luckyCharmManager.burningCharmObject.activeSelf);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TapContestIsLostOnlyAgainstATimeLimitAndWonByTheLastRequiredTap(bool useTimeLimit)
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            // A catch begins: the spirit switches its contest on (time-limited for most, not for the sister and the taunting spirit)
            ActionTappingScript tapping = new GameObject("Catching Spirit").AddComponent<ActionTappingScript>();
            tapping.useTimeLimit = useTimeLimit;

            // Running just past the limit shows whether a time-limited contest fails while an
            // unlimited one keeps waiting.
            EngineHost.Run(tapping.timeLimit + 0.2f);
            Assert.Equal(useTimeLimit ? ActionTappingScript.TapStatus.Fail : ActionTappingScript.TapStatus.Tapping, tapping.tapStatus);

            // The next catch is a fresh contest
            tapping.enabled = false;
            tapping.enabled = true;
            // Starting at 1 leaves the contest one tap short, so it must still be Tapping.
            for (int i = 1; i < tapping.tapsRequired; i++)
            {
                World.Press(KeyCode.Mouse0);
            }
            // Still Tapping after the earlier Fail shows that re-enabling clears the old result.
            Assert.Equal(ActionTappingScript.TapStatus.Tapping, tapping.tapStatus);
            World.Press(KeyCode.Mouse0);
            Assert.Equal(ActionTappingScript.TapStatus.Success, tapping.tapStatus);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void ALitCandleKillsTheSpiritThatWalksIntoIt(bool lit, bool prefabSavedActive)
        {
            World.Reset();
            World.StartNight("Nightmare");
            // Its prefab saved inactive, or active: then the spirit the pool makes of it wakes before the pool is set on it
            GameManager.GMSelf.pool_awakening.GetComponent<AwakeningSpiritPoolScript>().spiritPrefab[0].SetActive(prefabSavedActive);
            AwakeningSpiritBehaviour spirit = WalkingAwakeningSpirit();
            AwakeningSpiritPoolScript pool = GameManager.GMSelf.pool_awakening.GetComponent<AwakeningSpiritPoolScript>();

            // A house candle on its path, with the trigger sphere a candle carries
            GameObject candle = Object.Instantiate(GameManager.GMSelf.candleSpawnManager.candlePrefab[0]);
            CandlesBehaviour behaviour = candle.GetComponent<CandlesBehaviour>();
            behaviour.candleOnStart = lit ? CandlesBehaviour.CandleOnStartStatus.FireOnStart : CandlesBehaviour.CandleOnStartStatus.Off;
            // The sphere is added as a trigger, so the spirit walks into it instead of being
            // blocked.
            if (candle.GetComponent<SphereCollider>() == null)
            {
                candle.AddComponent<SphereCollider>().isTrigger = true;
            }
            // The candle goes 1.5 units along the straight line to the nav destination. This
            // assumes the path runs roughly straight at first.
            Vector3 path = (spirit.GetComponent<NavMeshAgent>().destination - spirit.transform.position).normalized;
            candle.transform.position = spirit.transform.position + path * 1.5f;

            // Watched until it falls: the director may send the pooled spirit out again soon after
            Assert.Equal(lit, EngineHost.RunUntil(() => !spirit.gameObject.activeSelf, 3f));

            Assert.Equal(lit, behaviour.IsFireOn());
            // A killed spirit must be back in the available pool. An unlit candle leaves it out.
            Assert.Equal(lit, pool.availablePool.Contains(spirit.gameObject));
            Assert.Equal(lit, EngineHost.AllComponents<DeadParticleScript>().Any(p => p.gameObject.activeInHierarchy));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        /// <summary>An Awakening spirit from its pool, past its screaming idle and walking to a far point.</summary>
        private static AwakeningSpiritBehaviour WalkingAwakeningSpirit()
        {
            GameObject pool = GameManager.GMSelf.pool_awakening;
            pool.SetActive(true);
            pool.GetComponent<AwakeningSpiritPoolScript>().Spawn(false);
            // Single() assumes the spawn made exactly one spirit in this pool.
            AwakeningSpiritBehaviour spirit = pool.GetComponentsInChildren<AwakeningSpiritBehaviour>().Single();
            // 7.5 seconds is taken to carry it past the screaming idle into its walk.
            EngineHost.Run(7.5f);
            return spirit;
        }

        /// <summary>
        /// Puts the player the given distance along the straight line from the spirit to its nav
        /// destination.
        /// </summary>
        private static void StandInFrontOf(AwakeningSpiritBehaviour spirit, float distance)
        {
            Vector3 path = (spirit.GetComponent<NavMeshAgent>().destination - spirit.transform.position).normalized;
            GameManager.playerObject.transform.position = spirit.transform.position + path * distance;
        }
    }
}
