/*
 * Waits five seconds, counts the spawn points under spawningPool and then activates the engaging
 * spirit at a random one of them. After that first spawn, it starts hint checking for the engaging
 * spirit if that hint is not yet recorded. It also asks the scripted setting to run the player
 * distance check if that check has not been activated. The static instance is set while this
 * component is enabled and cleared when it is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EngagingSpawningManager : MonoBehaviour
{
    public static EngagingSpawningManager instance = null;

    public Transform spawningPool;
    int spawnCount;
    public EngagingSpiritsScript engagingScript;

    void OnEnable() => instance = this;
    void OnDisable() => instance = null;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(5f);
        spawnCount = spawningPool.childCount;
        Spawn();

        if(!HintSystemScript.instance.GetSpiritHintStatus(GameManager.SpiritType.Engaging))
            HintSystemScript.instance.ActivateChecking(
                GameManager.playerBehaviourScript.phoneCamera.GetComponent<Camera>(),
                engagingScript.GetComponentInChildren<SkinnedMeshRenderer>(),
                engagingScript.GetComponent<Collider>(), 
                GameManager.SpiritType.Engaging, 
                2f
            );

        if (!HintSystemScript.instance.hintData.activated_EngagingDistanceCheck)
        {
            if (MainGameplayScriptedSetting.instance != null)
                MainGameplayScriptedSetting.instance.PlayerEngagingDistanceCheck();
        }
    }

    public void Spawn()
    {
        if(!gameObject.activeSelf){
            gameObject.SetActive(true);
        }
        engagingScript.gameObject.SetActive(true);
        engagingScript.Initialize(GetRandomPos());
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so with 4 spawn points it returns an index
    /// from 0 to 3; spawnCount is only filled in by Start after its delay.
    /// </summary>
    public Vector3 GetRandomPos() => spawningPool.GetChild(Random.Range(0,spawnCount)).position;
    public void Respawn() => Spawn();
}
