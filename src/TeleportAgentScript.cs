/*
 * Acts as a pooled trap around the player. Initialize places it at the player's position plus the
 * given offset, touching its trigger moves the player to a point the pool picks, and EndOfTask
 * hands it back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TeleportAgentScript : MonoBehaviour
{
    [SerializeField] private TeleportAgentPool pool;

    [Header("Teleport Agent")]
    [SerializeField] private float agent_LifeTime = 10f;

    public void Initialize(Vector3 spawnPos)
    {
        transform.position = GameManager.playerObject.transform.position + spawnPos;
    }

    public void EndOfTask()
    {
        pool.KeepThis(this);
        // KeepThis deactivates the agent first, and then its position is reset to the pool's
        // origin.
        transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    public void SetPool(TeleportAgentPool target)
    {
        pool = target;
    }

    private IEnumerator AgentLifeCoroutine()
    {
        yield return new WaitForSeconds(agent_LifeTime);
        EndOfTask();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only a collider on the player's own root object matches; colliders on child objects do
        // not.
        if (other.gameObject == GameManager.playerObject)
        {
            TeleportPlayer();
        }
    }

    private void TeleportPlayer()
    {
        GameManager.playerObject.transform.position = pool.SelectPlayerTeleportPoint();
    }
}
