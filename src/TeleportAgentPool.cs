/*
 * Runs a pool of teleport agents placed around the player. At Start it copies the children of
 * teleport_Group, in random order, into a list of destinations. Spawn reuses or creates an agent
 * and places it at a random offset from the player. KeepThis returns an agent to the pool.
 * SelectPlayerTeleportPoint gives the destination an agent sends the player to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// Agent Pool Agent
public class TeleportAgentPool : MonoBehaviour
{
    [Header("Teleport")]
    public Transform teleport_Group;
    private int teleport_TotalTeleportPoint;

    [SerializeField] private GameObject prefab;
    private List<Transform> teleport_Group_List = new List<Transform>();

    [Header("Pool")]
    [SerializeField] private List<TeleportAgentScript> availablePool = new List<TeleportAgentScript>();
    private List<TeleportAgentScript> usingPool = new List<TeleportAgentScript>();

    [Header("Spawner")]
    [SerializeField] private float spawn_MinSpawnRange = 5f;
    [SerializeField] private float spawn_MaxSpawnRange = 10f;


    private void Start()
    {
        teleport_TotalTeleportPoint = teleport_Group.childCount;

        RandomSpawnSpawnList();
    }

    private void RandomSpawnSpawnList()
    {
        // Initialize
        List<Transform> temp_Transform_List = new List<Transform>();
        // Every child is copied once, and each pick below removes one entry, so each point ends up
        // in the list exactly once.
        for(int i = 0; i < teleport_TotalTeleportPoint; ++i)
        {
            temp_Transform_List.Add(teleport_Group.GetChild(i));
        }

        int temp_Random;
        for (int i = teleport_TotalTeleportPoint; i > 0; --i)
        {
            temp_Random = Random.Range(0, i - 1);
            teleport_Group_List.Add(temp_Transform_List[temp_Random]);
            temp_Transform_List.RemoveAt(temp_Random);
        }
    }

    public void Spawn()
    {
        TeleportAgentScript temp_Agent;
        if (availablePool.Count == 0)
        {
            // A new agent is parented to the pool and told its pool, so it can return itself
            // later.
            GameObject temp_Object = Object.Instantiate(prefab, transform);
            temp_Agent = temp_Object.GetComponent<TeleportAgentScript>();
            temp_Agent.SetPool(this);
        }
        else
        {
            temp_Agent = availablePool[0];
            availablePool.Remove(temp_Agent);
        }
        usingPool.Add(temp_Agent);

        // The agent is activated before being positioned. The offset from CalculateSpawnPoint is
        // added to the player's position by the agent.
        temp_Agent.gameObject.SetActive(true);

        temp_Agent.Initialize(CalculateSpawnPoint());
    }

    public void KeepThis(TeleportAgentScript target)
    {
        // Returning an agent deactivates it before moving it back to the available list.
        target.gameObject.SetActive(false);
        usingPool.Remove(target);
        availablePool.Add(target);
    }

    public Vector3 SelectPlayerTeleportPoint()
    {
        // The integer Random.Range excludes its maximum, so any of the points can be chosen. This
        // needs Start to have filled the list first.
        int _randomSelectIndex = Random.Range(0, teleport_TotalTeleportPoint);
        return teleport_Group_List[_randomSelectIndex].position;
    }

    /// <summary>
    /// The offset is flat, with a random heading and a distance in the configured range. For
    /// example, a heading of 90° and a range of 7 give (7, 0, 0).
    /// </summary>
    public Vector3 CalculateSpawnPoint()
    {
        // an offset on the ground around the player, between the least and the most range
        return Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * Random.Range(spawn_MinSpawnRange, spawn_MaxSpawnRange);
    }
}
