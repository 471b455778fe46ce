/*
 * While the attached InteractObjectInterface reports interacting, pushes the lid's Rigidbody along
 * a negative local axis according to vertical mouse movement, so physics opens or closes it.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Chest Interaction Script")]
public class ChestOpenPhysics : MonoBehaviour 
{
	#region Variable Declear
	private float forceToOpen = 50;
    public DrawerOpenScript.OpenDirection openDirection = DrawerOpenScript.OpenDirection.Z;
	private Rigidbody rigidBody;
	#endregion

	private void Awake()
	{
		rigidBody = GetComponent<Rigidbody>();
	}
	
	private void FixedUpdate()
	{
		if(!GetComponent<InteractObjectInterface>().interacting)
			return;
			
		float mouseY = Input.GetAxis("Mouse Y");
		
		switch(openDirection)
		{
			case DrawerOpenScript.OpenDirection.X:
				// The force is 50 times the mouse delta, so mouseY 0.2 gives 10 units; a negative
				// mouseY reverses the push.
				rigidBody.AddForce(-transform.right * forceToOpen * mouseY);
				break;
			
			case DrawerOpenScript.OpenDirection.Y:
				rigidBody.AddForce(-transform.up * forceToOpen * mouseY);
				break;
			
			case DrawerOpenScript.OpenDirection.Z:
				rigidBody.AddForce(-transform.forward * forceToOpen * mouseY);
				break;
		}
	}
}
