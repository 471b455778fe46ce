/*
 * Invokes the enter or exit event every time a Player-tagged collider enters or leaves this
 * trigger, with no one-shot guard.
 */
using UnityEngine;
using UnityEngine.Events;

// This trigger event only detect player enter and exit
public class TriggerDetectionEnterExit : MonoBehaviour
{
    public UnityEvent trigger_EnterEvent;
    public UnityEvent trigger_ExitEvent;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Invoking an event that has no listeners does nothing.
            trigger_EnterEvent.Invoke();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            trigger_ExitEvent.Invoke();
        }
    }
}
