using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The script to check whether the player entered the escape door.
/// </summary>
[AddComponentMenu("Project/Escape Door/Escape Door Script")]
public class EscapeDoorScript : MonoBehaviour {
    public GameManager gameManager;

    /// <summary>
    /// Only the object stored as GameManager.playerObject ends the game; every other collider
    /// entering the trigger is ignored.
    /// </summary>
    void OnTriggerEnter(Collider colli) {
        if(colli.gameObject == GameManager.playerObject) {
            gameManager.GameEnd();
        }
    }
}
