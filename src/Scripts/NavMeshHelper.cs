/*
 * Sends this object's NavMeshAgent toward one of the preset path points, chosen by its index in
 * pathPoints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavMeshHelper : MonoBehaviour
{
    NavMeshAgent navMeshAgent;

    [Header("Preload Path Point")]
    public List<Transform> pathPoints = new List<Transform>();

    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    public void SetMovingPost(int pathNo)
    {
        // pathNo must be a valid index, from 0 to pathPoints.Count - 1.
        navMeshAgent.SetDestination(pathPoints[pathNo].position);
    }
}
