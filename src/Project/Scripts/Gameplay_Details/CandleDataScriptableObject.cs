/*
 * Asset holding tunable candle values: fire duration and delay, plus bravery regeneration amount
 * and range.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Candle Data", menuName = "Candle Data", order = 2)]
public class CandleDataScriptableObject : ScriptableObject
{
    [Header("Fire")]
    public float fireDuration = 15f;
    public float onFireDelay = 1f;

    [Header("Regen")]
    public float braveryRegenAmount = 5f;
    public float regenRange = 3f;
}
