using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A demo respawn point: what to reset outside the player when the player respawns here
/// </summary>
public class RespawnBehaviourScript : MonoBehaviour
{
    [Header("Event")]
    [Tooltip("Reset the story around this point (triggers, doors, spirits)")]
    public UnityEvent respawnEvent;

    public void LaunchRespawnEvent()
    {
        respawnEvent.Invoke();
    }
}
