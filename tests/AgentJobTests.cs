// The director's agents: each spawned by the director finds the house's prop it acts on (knocks, shakes, switches,
// lifts, blasts) and reports its false alarm to the director, or falls back when nothing is near.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AgentJobTests
    {
        // The pie chart's numbers of the agent types, as it asks the director for them
        const int Physic = 1, Shaker = 2, AreaShaker = 3, Interactive = 4, Floating = 5, Explode = 6;
        // Where the player stands: south of the table with the vase and the urn in the house's north-west (the lamp
        // to his west), and in the south-west corner, out of reach of every prop the shakers and floaters act on
        static readonly Vector3 SouthOfTheTable = new Vector3(-10f, 0f, 10.2f), FarCorner = new Vector3(-14f, 0f, -9f);

        [Fact]
        public void PhysicAgentKnocksTheVaseOffTheTable()
        {
            GameObject vase = Night("Vase");
            Vector3 start = vase.transform.position;

            AgentBasicBehavior agent = Spawn(Physic, SouthOfTheTable);

            // The agent's object goes inactive when it returns to the pool, so this waits for its
            // job to end.
            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, 15f));
            Assert.True(EngineHost.RunUntil(FalseAlarmed, 1f));
            // Lets the knocked vase come to rest before its move is measured.
            EngineHost.Run(1.5f);
            Vector3 moved = vase.transform.position - start;
            // Height is left out, so a drop from table to floor alone cannot pass the 0.5 m check.
            moved.y = 0f;
            Assert.True(moved.magnitude > 0.5f, "the vase stays at " + vase.transform.position);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void ShakerAgentShakesTheVaseAloneThenTheDirectorHearsItsFalseAlarm()
        {
            GameObject vase = Night("Vase");
            Quaternion still = vase.transform.rotation;

            AgentBasicBehavior agent = Spawn(Shaker, SouthOfTheTable);

            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, 15f));
            Assert.True(EngineHost.RunUntil(() => Quaternion.Angle(vase.transform.rotation, still) > 1f, 1f));
            // A plain shaker acts on one prop: the urn beside the vase is left alone, unlike with
            // the area shaker below.
            Assert.True(GameObject.Find("Urn").GetComponent<ShakingScript>() == null);
            // The shake ends with the vase standing as before, and the director's build-up ends
            Assert.True(EngineHost.RunUntil(FalseAlarmed, 5f));
            // One more frame after the idle state, so the shake's end is in place before the
            // checks.
            EngineHost.Frame();
            Assert.True(vase.GetComponent<ShakingScript>() == null);
            // The vase's rotation must be back within two decimal places of a degree.
            Assert.Equal(0f, Quaternion.Angle(vase.transform.rotation, still), 2);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void AreaShakerFallsBackWithNothingNearElseShakesTheVaseAndTheUrnBesideIt()
        {
            GameObject vase = Night("Vase");
            GameObject urn = GameObject.Find("Urn");

            // Nothing to shake within its search: back to the pool at once (before its idle is over), a false alarm
            AgentBasicBehavior agent = Spawn(AreaShaker, FarCorner);
            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, 1f));
            Assert.True(FalseAlarmed());
            Assert.True(EngineHost.RunUntil(() => !FalseAlarmed(), 10f));

            // A hard encounter's agent (it passes more objects before it gives up), sent from south of the table
            DirectorSystemScript.directorSystem.situationNumber = 3;
            agent = Spawn(AreaShaker, SouthOfTheTable);
            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, 15f));
            Assert.True(vase.GetComponent<ShakingScript>() != null);
            Assert.True(urn.GetComponent<ShakingScript>() != null);
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void InteractiveAgentSwitchesTheLampAsItPasses()
        {
            Light bulb = Night("Lamp").GetComponentInChildren<Light>();
            Assert.True(bulb.enabled);

            AgentBasicBehavior agent = Spawn(Interactive, SouthOfTheTable);

            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, 15f));
            Assert.False(bulb.enabled);
            // Its passes over, the director's build-up ends
            Assert.True(EngineHost.RunUntil(FalseAlarmed, 6f));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Fact]
        public void FloatingAgentLiftsTheVaseAndLetsItFallElseFallsBackWithNothingNear()
        {
            GameObject vase = Night("Vase");
            float rest = vase.transform.position.y;

            AgentBasicBehavior agent = Spawn(Floating, SouthOfTheTable);

            // Lifted at least the least severity of its situation (1 m), then dropped back on the table
            Assert.True(EngineHost.RunUntil(() => vase.transform.position.y > rest + 1f, 15f));
            Assert.False(agent.gameObject.activeSelf);
            Assert.True(EngineHost.RunUntil(FalseAlarmed, 5f));
            Assert.True(EngineHost.RunUntil(() => vase.transform.position.y < rest + 0.01f, 2f));
            // Leaving idle first matters: otherwise the FalseAlarmed check after the second spawn
            // would still see the first agent's idle.
            Assert.True(EngineHost.RunUntil(() => !FalseAlarmed(), 10f));

            agent = Spawn(Floating, FarCorner);
            Assert.True(EngineHost.RunUntil(() => !agent.gameObject.activeSelf, 1f));
            Assert.True(FalseAlarmed());
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExplodeAgentBlastsTheVaseAtItsOwnSeverity(bool atThePlayer)
        {
            GameObject vase = Night("Vase");
            Rigidbody body = vase.GetComponent<Rigidbody>();
            // The floating agent's ranges left blank: the explode agent flies, lives and searches by its own
            AgentBehaviourData data = DirectorSystemScript.directorSystem.agentBehaviourData;
            data.floatingAgent = new AgentBehaviourData.AgentData();
            // Its switch: the vase thrown at the player, else at random
            foreach (ExplodeAgentBehavior explode in DirectorSystemScript.directorSystem.agentPooling.GetComponentsInChildren<ExplodeAgentBehavior>(true))
            {
                // Inactive pooled agents are included, so whichever one the director sends has the
                // switch set.
                explode.targetPlayer = atThePlayer;
            }

            Spawn(Explode, SouthOfTheTable);

            Assert.True(EngineHost.RunUntil(() => vase.GetComponent<ExplodeScript>() != null, 15f));
            // Taken before the blast frame, while the vase still stands where it was found.
            Vector3 toThePlayer = GameManager.playerObject.transform.position - vase.transform.position;
            EngineHost.Frame();
            // The blast (severity x 50 x mass for a step) throws the vase at the explode agent's severity, however
            // far the player stands
            float least = data.explodeAgent.EffectSeverity.softBUMinMaxValue.minValue * 50f * Time.fixedDeltaTime;
            float most = data.explodeAgent.EffectSeverity.softBUMinMaxValue.maxValue * 50f * Time.fixedDeltaTime;
            // 20% of slack either side of the severity's range.
            Assert.InRange(body.velocity.magnitude, least * 0.8f, most * 1.2f);
            // Within 15 degrees of the player exactly when the switch is on.
            Assert.Equal(atThePlayer, Vector3.Angle(body.velocity, toThePlayer) < 15f);
            Assert.True(EngineHost.RunUntil(FalseAlarmed, 1f));
            Assert.Equal(0, EngineHost.ErrorCount);
        }

        static bool FalseAlarmed()
        {
            // The build-up back in IDLE is what these tests take as the false alarm having been
            // reported.
            return BuildUpManagement.buildUpManagement.currentStat == BuildUpManagement.StateCode.IDLE;
        }

        /// <summary>The night's opening played, the director paused (it sends no agent of its own); the prop of that
        /// name in the level.</summary>
        static GameObject Night(string prop)
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameManager.pauseDirector = true;
            return GameObject.Find(prop);
        }

        /// <summary>The director sends an agent of this type from its pool, in front of the player standing here
        /// facing north.</summary>
        static AgentBasicBehavior Spawn(int type, Vector3 stand)
        {
            Transform player = GameManager.playerObject.transform;
            player.position = stand;
            // The identity rotation faces +z, which these tests call north.
            player.rotation = Quaternion.identity;
            DirectorSystemScript director = DirectorSystemScript.directorSystem;
            director.SpawnAgent(type, true);
            // Single throws unless exactly one active agent is in the pool, so a second or missing
            // spawn fails here.
            return director.agentPooling.GetComponentsInChildren<AgentBasicBehavior>().Single();
        }
    }
}
