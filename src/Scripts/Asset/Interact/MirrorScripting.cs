/*
 * Re-renders the sibling ReflectionProbe once at start and on each trigger event caused by an
 * object tagged Player. The reflection is therefore refreshed only while the player is around the
 * mirror.
 */
using UnityEngine;

public class MirrorScripting : MonoBehaviour {

    ReflectionProbe rp;
    string playerTag = "Player";

    void Awake()
    {
        rp = GetComponent<ReflectionProbe>();
    }

    void Start()
    {
        rp.RenderProbe();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            rp.RenderProbe();
        }
    }
    /// <summary>
    /// Stay fires on every physics step while the player is inside, so the probe re-renders
    /// continuously during that time.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            rp.RenderProbe();
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(playerTag))
        {
            rp.RenderProbe();
        }
    }
}
