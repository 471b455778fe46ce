/*
 * Slides a drawer along one local axis while its InteractObjectInterface is interacting. The
 * movement follows vertical mouse movement and stays within maxPullDistance of the world position
 * captured in Awake.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Drawer Interaction Script")]
[RequireComponent(typeof(AssetTag))]
[RequireComponent(typeof(InteractObjectInterface))]
public class DrawerOpenScript : MonoBehaviour {
	public enum OpenDirection{X, Y, Z}
	public OpenDirection openDirection;

	public float maxPullDistance = 0.7f;
	private Vector3 originPos;	
	private float distance;
	
	private void Awake(){
		// Rest position for the pull limit; moving the drawer by other means later does not update
		// it.
		originPos = transform.position;
	}
	
	private void FixedUpdate(){
		if(!GetComponent<InteractObjectInterface>().interacting)
			return;
			
		float mouseY = Input.GetAxis("Mouse Y");
		distance = Vector3.Distance(transform.position, originPos);
		Vector3 lastPos = transform.position;
		
		if(Mathf.Abs(distance) >= 0.0f && Mathf.Abs(distance) <= maxPullDistance){
			switch(openDirection){
			case OpenDirection.X:
				// Each step is the mouse delta times frame time, so 1 × 0.02 moves 0.02 units; a
				// negative mouseY pushes the drawer back toward its start.
				transform.Translate(Time.deltaTime * mouseY, 0, 0, Space.Self);
				break;
				
			case OpenDirection.Y:
				transform.Translate(0, Time.deltaTime * mouseY, 0, Space.Self);
				break;
				
			case OpenDirection.Z:
				transform.Translate(0, 0, Time.deltaTime * mouseY, Space.Self);
				break;
			}
			// a step past the pull limit is taken back, so the drawer stays movable
			if(Vector3.Distance(transform.position, originPos) > maxPullDistance)
				transform.position = lastPos;
		}
	}	
}
