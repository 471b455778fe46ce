/*
 * Forwards an interaction to a linked object by sending it an Interact message.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Button Interaction")]
public class ButtonInteractionScript : MonoBehaviour
{
    public GameObject objectToActive;

    private void InteractFunction()
    {
        objectToActive.SendMessage("Interact");
    }
}
