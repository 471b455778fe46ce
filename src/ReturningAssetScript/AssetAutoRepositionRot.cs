/*
 * Glides an object back to a stored position and rotation, then hands it back to physics and
 * removes itself.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Hidden/Asset auto respotion script")]
public class AssetAutoRepositionRot : MonoBehaviour
{
	#region Variable Declaration
	public Vector3 targetPosition;
	public Quaternion targetRotation;
	private Rigidbody rb;
	public float speed = 5.0f;
	#endregion
	
	/// <summary>
	/// The target is read from AssetPositionAndRotData once, here; without that component the
	/// Inspector values are kept.
	/// </summary>
	public void Start()
	{
		//Get Target Position
		if(GetComponent<AssetPositionAndRotData>())
		{
			targetPosition = GetComponent<AssetPositionAndRotData>().originalPosition;
			targetRotation = GetComponent<AssetPositionAndRotData>().originalRotation;
		}			
		
		rb = GetComponent<Rigidbody>();
		
		if(rb)
			rb.isKinematic = true;
	}
	
	void FixedUpdate ()
	{
		// Each step covers speed × deltaTime of the remaining gap: at 5 and 0.02 that is 10
		// percent, so the motion slows as it nears the target.
		transform.position = Vector3.Lerp(transform.position, targetPosition, speed * Time.deltaTime);
		transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, speed * Time.deltaTime);
		
		// The angle is truncated to an int, so any angle under one degree passes.
		if(Vector3.Distance(transform.position, targetPosition) <= (0.0001f) && (int)Quaternion.Angle(transform.rotation, targetRotation) == 0)
		{
			//Finalise the position
			transform.position = targetPosition;
			transform.rotation = targetRotation;
				
			if(!object.ReferenceEquals(rb, null))
				rb.isKinematic = false;
				
			Destroy(this);
		}
	}
}
