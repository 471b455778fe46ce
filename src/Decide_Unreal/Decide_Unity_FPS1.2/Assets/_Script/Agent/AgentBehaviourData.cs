/*
 * Holds, as an asset, the random ranges the director's agents draw from: each value has a min/max
 * pair for each of four situations, soft build-up, hard build-up, soft encounter and hard
 * encounter. The nested range classes are plain serializable containers, and the many empty
 * subclasses of FloatSituationRange and IntSituationRange add no fields, only a distinct type per
 * value. AgentData groups the per-agent values, with one instance for each of six agent kinds,
 * while GeneralAgentData holds the values not tied to an agent kind.
 */
using System;
using UnityEngine;

/// <summary>
/// Tuning of the director's agents: for each value a random range per situation
/// (soft build-up, hard build-up, soft encounter, hard encounter)
/// </summary>
[CreateAssetMenu(fileName = "Agent Behaviour Data", menuName = "Agent Behaviour Data", order = 2)]
public class AgentBehaviourData : ScriptableObject
{
    #region Ranges
    [Serializable]
    public class FloatMinMax
    {
        /// <summary>
        /// Nothing here keeps minValue at or below maxValue; both are whatever the inspector holds.
        /// </summary>
        public float minValue;
        public float maxValue;
    }

    [Serializable]
    public class IntMinMax
    {
        public int minValue;
        public int maxValue;
    }

    //One range per situation, read by the situation number 0..3
    [Serializable]
    public class FloatSituationRange
    {
        /// <summary>
        /// Each range is created at its declaration, so a newly created asset holds zeros rather
        /// than null ranges.
        /// </summary>
        public FloatMinMax softBUMinMaxValue = new FloatMinMax();
        public FloatMinMax hardBUMinMaxValue = new FloatMinMax();
        public FloatMinMax softEMinMaxValue = new FloatMinMax();
        public FloatMinMax hardEMinMaxValue = new FloatMinMax();
    }

    [Serializable]
    public class IntSituationRange
    {
        public IntMinMax softBUMinMaxValue = new IntMinMax();
        public IntMinMax hardBUMinMaxValue = new IntMinMax();
        public IntMinMax softEMinMaxValue = new IntMinMax();
        public IntMinMax hardEMinMaxValue = new IntMinMax();
    }

    [Serializable] public class SpawnDistance : FloatSituationRange { }
    [Serializable] public class Velocity : FloatSituationRange { }
    [Serializable] public class Size : FloatSituationRange { }
    [Serializable] public class SpawnDuration : FloatSituationRange { }
    [Serializable] public class EffectSeverity : FloatSituationRange { }
    [Serializable] public class EffectDuration : FloatSituationRange { }
    [Serializable] public class InitialSearchRadius : FloatSituationRange { }
    [Serializable] public class SpawnViewOffset : FloatSituationRange { }
    /// <summary>
    /// TriggerTimes and the two chances use int ranges, unlike the float ranges around them, so
    /// their values are whole numbers.
    /// </summary>
    [Serializable] public class TriggerTimes : IntSituationRange { }
    [Serializable] public class NoObstructionChance : IntSituationRange { }
    [Serializable] public class InitialChainChance : IntSituationRange { }
    #endregion

    #region Blocks
    //Values of one kind of agent
    [Serializable]
    public class AgentData
    {
        public SpawnDistance SpawnDistance = new SpawnDistance();
        public Velocity Velocity = new Velocity();
        [Tooltip("Scale multiplier")]
        public Size Size = new Size();
        public SpawnDuration SpawnDuration = new SpawnDuration();
        public EffectSeverity EffectSeverity = new EffectSeverity();
        public EffectDuration EffectDuration = new EffectDuration();
        public InitialSearchRadius InitialSearchRadius = new InitialSearchRadius();
    }

    //Values shared by all agents
    [Serializable]
    public class GeneralAgentData
    {
        public TriggerTimes triggerTimes = new TriggerTimes();
        public SpawnViewOffset spawnViewOffset = new SpawnViewOffset();
        /// <summary>
        /// Nothing here clamps these percentage ranges to 0 to 100.
        /// </summary>
        [Tooltip("Percentage")]
        public NoObstructionChance noObstructionChance = new NoObstructionChance();
        [Tooltip("Percentage, for the director's build-ups and encounters")]
        public InitialChainChance initialChainChance = new InitialChainChance();
    }
    #endregion

    [Header("General")]
    public GeneralAgentData generalAgentData = new GeneralAgentData();

    [Header("Agents")]
    public AgentData physicAgent = new AgentData();
    /// <summary>
    /// The shaker and area shaker agents have separate blocks, so each keeps its own ranges.
    /// </summary>
    public AgentData interactiveAgent = new AgentData();
    public AgentData shakerAgent = new AgentData();
    public AgentData areaShakerAgent = new AgentData();
    public AgentData floatingAgent = new AgentData();
    public AgentData explodeAgent = new AgentData();
}
