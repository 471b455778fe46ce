/*
 * A one-shot player trigger. On the player's first entry, either at once or after a delay, it
 * fires an event, switches listed objects on and off, sends TriggerEnter messages, and then
 * deactivates itself. Re-enabling the object re-arms it through OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerDetectionScript : MonoBehaviour
{
    [Header("Event")]
    public List<GameObject> targetToActive = new List<GameObject>();
    public List<GameObject> targetToDeactive = new List<GameObject>();

    [Header("Delay")]
    public bool delayActivation = false;
    public float delayDuration = 2f;

    [Space(3)]
    public UnityEvent objectEvent;

    [Tooltip("Target that will receive TargetEnter message")]
    public List<GameObject> targetReceiveMessage = new List<GameObject>();

    // internal setting
    bool triggered = false;

    void OnTriggerEnter(Collider colli)
    {
        if (triggered)
        {
            return;
        }

        if (Object.ReferenceEquals(colli.gameObject, GameManager.playerObject))
        {
            if (!delayActivation)
            {
                InvokeEvent(colli.gameObject);
            }
            else
            {
                StartCoroutine(DelayEventInvoke(colli.gameObject));
            }

            // The flag is set after the coroutine starts, so entries during the delay are ignored.
            // If the object is deactivated during the delay, the coroutine stops and nothing
            // fires.
            triggered = true;
        }
    }
    void InvokeEvent(GameObject gObject)
    {
        // check and invoke
        if (objectEvent.GetPersistentEventCount() != 0)
        {
            objectEvent.Invoke();
        }

        if (targetToActive.Count != 0)
        {
            foreach (GameObject obj in targetToActive)
            {
                if (!Object.ReferenceEquals(obj, null))
                {
                    obj.SetActive(true);
                }
            }
        }
        // Deactivation runs after activation, so an object listed in both ends up inactive.
        if (targetToDeactive.Count != 0)
        {
            foreach (GameObject obj in targetToDeactive)
            {
                if (!Object.ReferenceEquals(obj, null))
                {
                    obj.SetActive(false);
                }
            }
        }
        if (targetReceiveMessage.Count != 0)
        {
            foreach (GameObject obj in targetReceiveMessage)
            {
                if (!Object.ReferenceEquals(obj, null))
                {
                    // SendMessage expects a TriggerEnter method on the target, and Unity reports
                    // an error for one without it.
                    obj.SendMessage("TriggerEnter");
                }
            }
        }

        gameObject.SetActive(false);
    }
    IEnumerator DelayEventInvoke(GameObject gObject)
    {
        yield return new WaitForSeconds(delayDuration);
        InvokeEvent(gObject);
    }
    private void OnEnable()
    {
        // Clearing the flag lets each activation allow one more firing.
        triggered = false;
    }
}
