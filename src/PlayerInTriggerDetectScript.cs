/*
 * Tracks whether a Player-tagged collider is inside this trigger. When callFunction is set, it
 * also calls the configured method names on targetReceiver by SendMessage on enter and on exit.
 */
using UnityEngine;

[AddComponentMenu("Project/Component Behaviour/Player in Trigger")]
public class PlayerInTriggerDetectScript : MonoBehaviour
{
    
    public bool playerInView = false;

    [Space(10)]
    public bool callFunction = false;

    public GameObject targetReceiver;

    public string triggerEnterFunctionName;
    public string triggerExitFunctionName;

    private void OnTriggerEnter(Collider colli)
    {
        if(colli.gameObject.CompareTag("Player"))
        {
            playerInView = true;

            if(callFunction)
            {
                // With SendMessage's default options, Unity logs an error if no component on the
                // receiver has a method with this name.
                targetReceiver.SendMessage(triggerEnterFunctionName);
            }
        }
    }

    private void OnTriggerExit(Collider colli)
    {
        if (colli.gameObject.CompareTag("Player"))
        {
            playerInView = false;

            if(callFunction)
            {
                targetReceiver.SendMessage(triggerExitFunctionName);
            }

        }
    }
}
