using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the objects an agent can act on, searching around the agent in growing stages (1 to 3).
/// Found: targetObjectList is filled and initializeStage5 is called (go for the target).
/// Nothing after the last stage: initializeStage4 is called (end of task).
/// </summary>
[AddComponentMenu("Project/Agent/Agent Object Detection Helper")]
public class AgentObjectDetectionHelper : MonoBehaviour
{
    public delegate void StageInitialize();
    public StageInitialize initializeStage4;
    public StageInitialize initializeStage5;

    [Header("Search Stage")]
    [Tooltip("How many times the search grows before the agent gives up")]
    public int searchStages = 3;
    [Tooltip("Seconds between two search stages")]
    public float stageInterval = 0.25f;

    [HideInInspector]
    public List<GameObject> targetObjectList = new List<GameObject>();

    private SphereCollider parentCollider;
    private float detectionArea;
    private AgentBasicBehavior.AgentType agentType;
    private IEnumerator detectCoroutine;

    #region Detection
    public void StartDetect(SphereCollider parentCollider, float detectionArea, AgentBasicBehavior.AgentType type)
    {
        this.parentCollider = parentCollider;
        this.detectionArea = detectionArea;
        agentType = type;

        if (detectCoroutine != null)
        {
            StopCoroutine(detectCoroutine);
            detectCoroutine = null;
        }

        // first stage at once, the bigger ones after a while
        if (SearchStage(1))
        {
            initializeStage5();
            return;
        }

        if (searchStages <= 1)
        {
            initializeStage4();
            return;
        }

        detectCoroutine = StagedSearch();
        StartCoroutine(detectCoroutine);
    }

    IEnumerator StagedSearch()
    {
        for (int stage = 2; stage <= searchStages; stage++)
        {
            yield return new WaitForSeconds(stageInterval);
            if (SearchStage(stage))
            {
                detectCoroutine = null;
                initializeStage5();
                yield break;
            }
        }

        detectCoroutine = null;
        initializeStage4();
    }

    /// <summary>
    /// Fills targetObjectList with what is in the search area of this stage; true if anything was found.
    /// </summary>
    private bool SearchStage(int stage)
    {
        targetObjectList.Clear();

        Vector3 center = parentCollider != null ? parentCollider.transform.position : transform.position;
        float radius = detectionArea * stage;
        if (radius <= 0f)
            return false;

        Collider[] colliders = Physics.OverlapSphere(center, radius);
        foreach (Collider colli in colliders)
        {
            GameObject target = colli.gameObject;
            if (targetObjectList.Contains(target) || !IsTarget(target))
                continue;
            targetObjectList.Add(target);
        }

        return targetObjectList.Count > 0;
    }

    /// <summary>
    /// The agent type acts only on objects tagged for it (AssetTag) that have what the effect needs.
    /// </summary>
    private bool IsTarget(GameObject target)
    {
        if (!target.activeInHierarchy)
            return false;

        if (GameManager.playerObject != null && target == GameManager.playerObject)
            return false;

        // the agent itself
        if (parentCollider != null && target.transform.IsChildOf(parentCollider.transform))
            return false;

        AssetTag assetTag = target.GetComponent<AssetTag>();
        if (assetTag == null)
            return false;

        switch (agentType)
        {
            case AgentBasicBehavior.AgentType.Physic:
                return assetTag.isPhysicAble && target.GetComponent<Rigidbody>() != null;
            case AgentBasicBehavior.AgentType.Shaker:
                return assetTag.isShakeAble && target.GetComponent<Rigidbody>() != null;
            case AgentBasicBehavior.AgentType.Floating:
                return assetTag.isFloatAble && target.GetComponent<Rigidbody>() != null;
            case AgentBasicBehavior.AgentType.Explode:
                return assetTag.isExplodeAble && target.GetComponent<Rigidbody>() != null;
            case AgentBasicBehavior.AgentType.Interactive:
                return assetTag.isInteractive && target.GetComponent<InteractObjectInterface>() != null;
        }
        return false;
    }
    #endregion
}
