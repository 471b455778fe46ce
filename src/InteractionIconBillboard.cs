/*
 * Drives one world-space interaction icon that other code reaches through the static iconSelf.
 * UpdateIcon swaps the sprite for a named action, and EnableBillboard and DisableBillboard toggle
 * the animator's On state along with the disable flag. While enabled, LateUpdate rescales the icon
 * by its distance to the camera and turns it toward the main camera. SetActiveStatus shows or
 * hides the whole object and records the state in activeInHierarchy.
 */
using UnityEngine;


[AddComponentMenu("Project/Interaction Icon/Billboard Script")]
public class InteractionIconBillboard : MonoBehaviour{
	#region Variable Declear
	/// <summary>
	/// Set in Awake; if there is more than one instance, the last one to wake is kept.
	/// </summary>
	public static InteractionIconBillboard iconSelf;
	
	[System.Serializable]
	public class Icon{
		public Sprite Interact;
		public Sprite Examine;
		public Sprite Grab;
		public Sprite Grabbing;
		public Sprite doorHolding;
		public Sprite Pick;
		public Sprite Picking;
		public Sprite Climb;
		public Sprite Push;
		public Sprite Pushing;
	}
	public enum IconName{Grab, Grabbing, Interact, Examine, Pick, Picking, Climb, Push, Pushing, doorHolding}
	[SerializeField] private Icon icon;
	
	//For Billboard Animation
	private Animator animator;
	private int onStatus = Animator.StringToHash("On");
	
	
	//For checking whether this object active or not
	[HideInInspector]
	public bool activeInHierarchy;
	
	
	private SpriteRenderer spriteRenderer = new SpriteRenderer();
	
	
	[SerializeField] private float iconScale = 1.0f;
	
	[HideInInspector]
	public bool disable = true;
	#endregion
    private void Awake()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        iconSelf = this;
        activeInHierarchy = gameObject.activeInHierarchy;
    }

    private void LateUpdate()
    {
        // The icon stops following the camera once the player is dead, whatever its disable state.
        if (GameManager.playerSS.playerDead)
            return;

        UpdatePosAndRot();
    }
    
	#region Class Behaviours
	private void UpdatePosAndRot(){
		if(disable)
			return;
		
		// Scaling by distance keeps the icon a steady size on screen: at 4 units with iconScale
		// 0.25 it gets x and y of 1, and z is left at 0.
		transform.localScale = new Vector3(Vector3.Distance(transform.position, GameManager.playerCamera.transform.position) * iconScale, 
		                                   Vector3.Distance(transform.position, GameManager.playerCamera.transform.position) * iconScale);
		
		transform.LookAt(Camera.main.transform.position);
	}
	
	/// <summary>
	/// Each IconName maps to the Icon field of the same name, which is set in the Inspector.
	/// </summary>
	public void UpdateIcon(IconName iconName){
		switch(iconName){
		case IconName.Climb:
			UpdateTexture(icon.Climb);
			break;
			
		case IconName.Examine:
			UpdateTexture(icon.Examine);
			break;
			
		case IconName.Grab:
			UpdateTexture(icon.Grab);
			break;
			
		case IconName.Grabbing:
			UpdateTexture(icon.Grabbing);
			break;
			
		case IconName.Interact:
			UpdateTexture(icon.Interact);
			break;
			
		case IconName.Pick:
			UpdateTexture(icon.Pick);
			break;
			
		case IconName.Picking:
			UpdateTexture(icon.Picking);
			break;
			
		case IconName.Push:
			UpdateTexture(icon.Push);
			break;
			
		case IconName.Pushing:
			UpdateTexture(icon.Pushing);
			break;
			
		case IconName.doorHolding:
			UpdateTexture(icon.doorHolding);
			break;
		}
	}
	
	public void EnableBillboard(){
		//For Performance FPS, make sure that it will nt animate if it is active
		if(animator.GetBool(onStatus))
			return;
			
		animator.SetBool(onStatus, true);
		// Clearing disable lets LateUpdate start positioning the icon again.
		disable = false;
	}
	
	public void DisableBillboard(){
		//For Performance FPS, make sure that it will not animate when it is inactive
		if(!animator.GetBool(onStatus))
			return;
		
		animator.SetBool(onStatus, false);
		disable = true;
	}
	
	public void SetActiveStatus(bool status){
		activeInHierarchy = status;
		
		//For better optimisation, so that script with enter and exit trigger has the corrected data when the object hidden
		gameObject.SetActive(status);
	}
	
	private void UpdateTexture(Sprite targetSprite){
		spriteRenderer.sprite = targetSprite;
	}
	#endregion
}
