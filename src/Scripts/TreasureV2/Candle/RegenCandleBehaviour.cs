/*
 * Adds bravery to the player every physics step while the player is inside this trigger and the
 * sibling candle is lit.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Candle/Regen Candle")]
public class RegenCandleBehaviour : MonoBehaviour
{
    private bool playerInRange = false;
    CandlesBehaviour candleB = null;

    /// <summary>
    /// CandlesBehaviour overwrites this in its Start with the value from its candle data.
    /// </summary>
    public float braveryRegenAmount              = 5.0f;

    void Start()
    {
        candleB = GetComponent<CandlesBehaviour>();
    }

    private void FixedUpdate()
    {
        if (playerInRange && candleB.IsFireOn())
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so this is a per-second rate:
            // 5 per second at 0.02 s steps adds 0.1 each step.
            GameManager.playerSS.AddBravery(braveryRegenAmount * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider colli)
    {
        if (ReferenceEquals(colli.gameObject, GameManager.playerObject))
        {
            playerInRange = true;
        }
    }

    void OnTriggerExit(Collider colli)
    {
        if (ReferenceEquals(colli.gameObject, GameManager.playerObject))
        {
            playerInRange = false;
        }
    }
}
