// The director's agents: the pool it spawns them from (inactive agents, each an AgentBasicBehavior with its
// detection child carrying the five behaviours, the shaker serving both shakers), the ranges of the agent data per
// situation (soft/hard build-up, soft/hard encounter), and the house props they act on (a vase and an urn on a
// table, a lamp).
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class AgentPool
    {
        const int Agents = 3;
        const int IgnoreRaycast = 2;

        /// <summary>Makes the director's agent pool, after its agent data is set.</summary>
        public static void Build(Level level, DirectorSystemScript director)
        {
            director.agentPooling = SceneKit.New("Agent Pool", director.transform);
            Data(director.agentBehaviourData);
            for (int i = 0; i < Agents; i++)
            {
                Agent("Agent " + i, director, level.gameManager.shakingClip);
            }
            Props();
        }

        /// <summary>An invisible ghost: a trigger sphere flown by its rigidbody, killed by the phone camera's gaze
        /// (and by a lit candle: tag Agent); the detection child finds its target and acts on it.</summary>
        static void Agent(string name, DirectorSystemScript director, AudioClip shakingSound)
        {
            GameObject go = SceneKit.New(name, director.agentPooling.transform, false);
            go.tag = "Agent";
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 0.3f;
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            LevelKit.Sound(go, name + " Whisper", 4f).loop = true;
            ObservingInterface observing = go.AddComponent<ObservingInterface>();
            observing.observationType = ObservationType.Camera_Only;
            observing.gaugeValue = 2f;
            AgentBasicBehavior agent = go.AddComponent<AgentBasicBehavior>();
            agent.agentPooling = director.agentPooling;
            agent.agentBehaviourData = director.agentBehaviourData;
            agent.braveryGainIfGetKill = 5f;
            LevelKit.Set(agent, "ghostSpiritParticleSystem", go.AddComponent<ParticleSystem>());

            // The detection child: its sphere (the shaker's reach) ignores raycasts; each behaviour waits switched
            // off until Initialize turns on the one of the agent's type
            GameObject detection = SceneKit.New("Detection", go.transform);
            detection.layer = IgnoreRaycast;
            SphereCollider reach = detection.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = sphere.radius;
            detection.AddComponent<AgentObjectDetectionHelper>();
            detection.AddComponent<PhysicAgentBehavior>().enabled = false;
            ShakerAgentBehavior shaker = detection.AddComponent<ShakerAgentBehavior>();
            shaker.shakingSound = shakingSound;
            shaker.enabled = false;
            detection.AddComponent<InteractiveAgentBehavior>().enabled = false;
            detection.AddComponent<FloatingAgentBehavior>().enabled = false;
            detection.AddComponent<ExplodeAgentBehavior>().enabled = false;
            agent.detectionObject = detection;
        }

        /// <summary>The ranges, growing from the soft build-up to the hard encounter: encounters spawn nearer,
        /// fly faster and act harder.</summary>
        static void Data(AgentBehaviourData data)
        {
            AgentBehaviourData.GeneralAgentData general = data.generalAgentData;
            Ints(general.triggerTimes, 3, 6, 1);
            Floats(general.spawnViewOffset, 30f, 60f, 0f);
            Ints(general.noObstructionChance, 50, 80, 0);
            foreach (AgentBehaviourData.AgentData agent in new[] { data.physicAgent, data.interactiveAgent, data.shakerAgent, data.areaShakerAgent, data.floatingAgent, data.explodeAgent })
            {
                // Metres from the player, metres a second, scale, seconds to live, seconds of effect, metres searched
                Floats(agent.SpawnDistance, 4f, 7f, -0.5f);
                Floats(agent.Velocity, 1.5f, 2.5f, 0.5f);
                Floats(agent.Size, 1f, 1.2f, 0f);
                Floats(agent.SpawnDuration, 20f, 25f, 0f);
                Floats(agent.EffectDuration, 2f, 3f, 0.5f);
                Floats(agent.InitialSearchRadius, 5f, 6f, 0f);
            }
            // Severity: the push (m/s), the shake (degrees per kg), the spirit passes, the lift (m), the blast
            Floats(data.physicAgent.EffectSeverity, 2f, 3f, 1f);
            Floats(data.shakerAgent.EffectSeverity, 2f, 3f, 1f);
            Floats(data.areaShakerAgent.EffectSeverity, 2f, 3f, 1f);
            Floats(data.interactiveAgent.EffectSeverity, 1f, 2f, 1f);
            Floats(data.floatingAgent.EffectSeverity, 1f, 1.5f, 0.25f);
            Floats(data.explodeAgent.EffectSeverity, 3f, 5f, 1f);
        }

        static void Floats(AgentBehaviourData.FloatSituationRange range, float min, float max, float step)
        {
            AgentBehaviourData.FloatMinMax[] situations = { range.softBUMinMaxValue, range.hardBUMinMaxValue, range.softEMinMaxValue, range.hardEMinMaxValue };
            for (int i = 0; i < situations.Length; i++)
            {
                situations[i].minValue = min + step * i;
                situations[i].maxValue = max + step * i;
            }
        }

        static void Ints(AgentBehaviourData.IntSituationRange range, int min, int max, int step)
        {
            AgentBehaviourData.IntMinMax[] situations = { range.softBUMinMaxValue, range.hardBUMinMaxValue, range.softEMinMaxValue, range.hardEMinMaxValue };
            for (int i = 0; i < situations.Length; i++)
            {
                situations[i].minValue = min + step * i;
                situations[i].maxValue = max + step * i;
            }
        }

        /// <summary>What the agents act on, in the house's north-west, clear of the candles (a lit one kills an agent
        /// that flies into it): a vase on a table (a rigidbody to push, shake, lift and blast), a wider urn beside it
        /// that only shakes (close beside it: the area shaker's sphere reaching the vase holds it too), and
        /// a lamp the interactive agent switches as it passes.</summary>
        static void Props()
        {
            Transform props = SceneKit.New("Agent Props").transform;
            BoxCollider table = SceneKit.Add<BoxCollider>("Table", props);
            table.transform.position = new Vector3(-9.8f, 0.4f, 17.5f);
            // Narrow enough that the physic agent's weakest push carries the vase over its edge
            table.size = new Vector3(1.4f, 0.8f, 0.6f);
            // Round: the stand-in's box colliders, turned by a shake or a spin, dip under their support and fall
            GameObject vase = Round("Vase", props, new Vector3(-10f, 0.925f, 17.5f), 0.125f, 2f);
            AssetTag vaseTag = vase.GetComponent<AssetTag>();
            vaseTag.isPhysicAble = vaseTag.isShakeAble = vaseTag.isFloatAble = vaseTag.isExplodeAble = true;
            GameObject urn = Round("Urn", props, new Vector3(-9.55f, 1.05f, 17.5f), 0.25f, 3f);
            urn.GetComponent<AssetTag>().isShakeAble = true;
            HouseClues.Lamp("Lamp", props, new Vector3(-12f, 0.75f, 12f));
        }

        static GameObject Round(string name, Transform parent, Vector3 position, float radius, float mass)
        {
            GameObject go = SceneKit.New(name, parent);
            go.transform.position = position;
            go.AddComponent<SphereCollider>().radius = radius;
            go.AddComponent<Rigidbody>().mass = mass;
            go.AddComponent<AssetTag>();
            return go;
        }
    }
}
