using System;
using UnityEngine;

/// <summary>
/// When a pool spawns its spirit: a random cool down between min and max seconds, then a chance
/// </summary>
[Serializable]
public class SpawningCondition
{
    [Header("Cool Down (seconds)")]
    public float min = 20f;
    public float max = 40f;

    [Header("Chance")]
    [Range(0, 100)]
    public int percentageToSpawn = 100;
}
