/*
 * Exposes a public pickUpDelegate for other scripts to assign and call.
 */
using UnityEngine;

public class PickUpObjectBase : MonoBehaviour
{
	public delegate void PickUp();
	public PickUp pickUpDelegate;	
}
