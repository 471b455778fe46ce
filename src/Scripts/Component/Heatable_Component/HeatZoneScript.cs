/*
 * While an object tagged Player is inside the trigger, each physics step adds heat to the director
 * system at a fixed rate per second.
 */
using UnityEngine;

[AddComponentMenu("Project/Component Behaviour/Heat Zone Component")]
public class HeatZoneScript : MonoBehaviour {

    [Header("Heat Zone Data")]
    public GameObject heatPoint;
    [Tooltip("This value will use to multiply on the heat after calculate with distance")]
    public float heatMultiply;
    public float heatZoneHeat = 2;

    float distance;

    /// <summary>
    /// Set when the player enters the trigger and cleared when the player leaves.
    /// </summary>
    bool calculateExtraHeat;

    void FixedUpdate()
    {
        if (!calculateExtraHeat)
            return;

        // Skipped when no director exists. At the default rate of 2, three seconds inside adds 6.
        if(DirectorSystemScript.directorSystem != null)
        DirectorSystemScript.directorSystem.currentHeat += heatZoneHeat * Time.deltaTime;
    }

    void OnTriggerEnter(Collider colli)
    {
        if (colli.gameObject.CompareTag("Player"))
        {
            calculateExtraHeat = true;
        }
    }

    void OnTriggerExit(Collider colli)
    {
        if (colli.gameObject.CompareTag("Player"))
        {
            calculateExtraHeat = false;
        }
    }
}
