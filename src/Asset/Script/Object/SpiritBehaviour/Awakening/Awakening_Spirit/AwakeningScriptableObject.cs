/*
 * Holds the Awakening spirit's tuning values as an asset made from the editor's Create menu. It
 * has no logic of its own: other code reads these fields for speeds, blink timing, life span and
 * hearing timing.
 */
using UnityEngine;

/// <summary>
/// Tuning of the Awakening spirit
/// </summary>
[CreateAssetMenu(fileName = "Awakening Data", menuName = "Awakening Data", order = 2)]
public class AwakeningScriptableObject : ScriptableObject
{
    [Header("Movement")]
    public float moveSpeed = 1.5f;
    public float runSpeed = 4f;

    [Header("Blink")]
    [Tooltip("Seconds between blinks")]
    public float minBlinkTime = 2f;
    public float maxBlinkTime = 5f;
    [Tooltip("Blink jump: multiplier of the agent velocity")]
    public float blinkDistance = 1f;

    [Header("Life")]
    public float lifeSpan = 60f;

    [Header("Hearing")]
    public float followHearingPointDuration = 10f;
    public float hearingIdleTime = 3f;
}
