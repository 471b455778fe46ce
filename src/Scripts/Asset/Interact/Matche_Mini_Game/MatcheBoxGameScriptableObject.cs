/*
 * Tuning asset for the match-box mini-game: the base sweep speed, the percentage speed gain per
 * hit, and the number of hits needed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Matche Game Game Data", menuName = "Matche Game Game Data", order = 2)]
public class MatcheBoxGameScriptableObject : ScriptableObject {

    /// <summary>
    /// MatcheBoxBehaviour raises this value during play and restores it on Initialize.
    /// </summary>
    [Tooltip("Slider Move Speed")]
    public float matche_MoveSpeed = 1f;
    /// <summary>
    /// Read as a percentage of the current speed, so 20 adds 20% per hit.
    /// </summary>
    [Tooltip("Speed Multiplier per success")]
    [Range(0,100)]
    public float matche_SpeedMultiplier = 20f;
    [Tooltip("Success Count")]
    public int matche_SuccessCount = 3;
}
