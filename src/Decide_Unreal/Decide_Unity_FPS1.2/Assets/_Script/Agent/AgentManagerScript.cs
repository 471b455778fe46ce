/*
 * Registers every direct child as an agent at Start, then makes physics ignore contacts between
 * each agent and every collider on the objects listed in ignoreObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentManagerScript : MonoBehaviour
{
    List<GameObject> agentList = new List<GameObject>();
    [Header("Agent Ignore")]
    public List<GameObject> ignoreObject = new List<GameObject>();

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            agentList.Add(transform.GetChild(i).gameObject);
        }
        IgnoreCollider();
    }

    void IgnoreCollider()
    {
        if (ignoreObject.Count == 0)
        {
            return;
        }
        Collider[] ignoreColliders;
        for (int i = 0; i < ignoreObject.Count; i++)
        {
            ignoreColliders = ignoreObject[i].GetComponents<Collider>();
            for (int j = 0; j < agentList.Count; j++)
            {
                // Only the first collider on each agent is paired, so any other colliders on it
                // still collide with the ignored objects.
                Collider agentCollider = agentList[j].GetComponent<Collider>();
                foreach (var item in ignoreColliders)
                {
                    Physics.IgnoreCollision(agentCollider, item);
                }
            }
        }
    }
}
