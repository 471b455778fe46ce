/*
 * Each time the footprint is enabled, it waits footprintDuration seconds and then returns itself
 * to its pool under its own direction; StopProcess cancels that pending return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootprintScript : MonoBehaviour
{
    public FootprintPoolScript.FootprintDirection footprintDirection;
    [HideInInspector] public FootprintPoolScript footprintPoolScript;
    [HideInInspector] public float footprintDuration = 5f;

    private void OnEnable()
    {
        StartCoroutine(FootprintCoutdown());
    }

    public void StopProcess()
    {
        StopAllCoroutines();
    }

    private IEnumerator FootprintCoutdown()
    {
        yield return new WaitForSeconds(footprintDuration);
        footprintPoolScript.ReturnPool(gameObject, footprintDirection);
    }
}
