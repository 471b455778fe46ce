/*
 * Stores an object's position and rotation, captured in Start and refreshed by UpdateData.
 * RecoverData snaps the object back to them and makes its Rigidbody dynamic and its Collider solid
 * again.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Hidden/Asset Position and Rotation Data")]
public class AssetPositionAndRotData : MonoBehaviour
{
	#region Variable Declaration
	[HideInInspector]
	public Vector3 originalPosition;
	[HideInInspector]
	public Quaternion originalRotation;
	#endregion
	
	void Start()
	{
		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}
	
	public void UpdateData()
	{
		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}
	
	public void RecoverData()
	{
		transform.position = originalPosition;
		transform.rotation = originalRotation;
		
		if(GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().isKinematic = false;
		
		if(GetComponent<Collider>())
			GetComponent<Collider>().isTrigger = false;
	}
}
