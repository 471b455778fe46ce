/*
 * Marks an object as interactable and relays the player's interaction. Interact can forward the
 * call, either to interactDelegate or as an InteractFunction message to this object or to
 * objectToReceiveCall, and then sets interacting, which scripts such as the drawer and chest poll
 * each physics step. Release clears that flag and fires releaseInteractDelegate.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Interact Object Interface")]
public class InteractObjectInterface : MonoBehaviour
{
	[HeaderAttribute("Object Interaction Call")]
	public bool CallInteractFunctionWhenInteract;
	public bool useDelegateOnly;
	[Tooltip("If this is blank, it will sendmessage on itself rather than the object you drag in")]public GameObject objectToReceiveCall;
	[HeaderAttribute("Object Interaction Type")]
	public bool needHold = true;
	
	[HideInInspector]
	public bool interacting;
	
	public delegate void InteractDelegate();
	public InteractDelegate interactDelegate;
	public InteractDelegate releaseInteractDelegate;
	
	public void Interact()
	{
		if(CallInteractFunctionWhenInteract)
		{
			if(useDelegateOnly)
			{
				if(interactDelegate != null)
					interactDelegate();
			}
			else if(objectToReceiveCall == null)
				gameObject.SendMessage("InteractFunction");
			else
				objectToReceiveCall.SendMessage("InteractFunction");
		}
		
		if(!interacting)
		{
			interacting = true;			
		}
	}
	
	public void Release()
	{
		interacting = false;
		
		if(releaseInteractDelegate != null)
			releaseInteractDelegate();
	}
	
	private void SpiritPassing()
	{
	}
}
