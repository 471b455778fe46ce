/*
 * Serializable grouping of nine GameObject pool references for assignment in the Unity Inspector,
 * with no logic of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class AllSpiritAgentPool
{
    public GameObject agentPool;
    public GameObject awakeningPool;
    public GameObject chasingPool;
    public GameObject demonPool;
    public GameObject followingPool;
    public GameObject hideNSeekPool;
    public GameObject peekingPool;
    public GameObject TauntingPool;
    public GameObject wanderingPool;
}
