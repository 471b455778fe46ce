/*
 * Tracks contact for a held object and raises requireToRotate once the object has been free of
 * collisions for timeBeforeRotateBegin seconds. Enabling the component marks a pickup and
 * disabling it marks a release, and both clear the Rigidbody constraints. The first enable and
 * disable, which come from AssetTag adding the component and switching it off, are ignored.
 * Collision callbacks reset the counter, and for colliderAndDrop assets they make the player
 * release the object.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Hidden/Pick up object checking")]
public class PickUpObjectChecking : MonoBehaviour
{
    #region Variable Declaration
    [HideInInspector]
    public bool isPickingUp { get; set; }
    [HideInInspector]
    public bool requireToRotate;

    private float rotateBackCounter;
    private bool collideWithObject;
    #endregion

    private AssetTag AT;
    private Rigidbody rb;
    
    #region To Know rid of the first error "Called OnDisable/ OnEnable before Awake
    private bool firstTimeDisable = true;
    private bool firstTimeEnable = true;
    #endregion
    private float timeBeforeRotateBegin = 1f;

    private void Awake()
    {
        AT = GetComponent<AssetTag>();
        rb = GetComponent<Rigidbody>();

        isPickingUp = false;
    }

    private void OnEnable()
    {
        if (firstTimeEnable)
        {
            firstTimeEnable = false;
            return;
        }

        if (rb != null)
            rb.constraints = RigidbodyConstraints.None;

        isPickingUp = true;
    }

    private void OnDisable()
    {
        if (firstTimeDisable)
        {
            firstTimeDisable = false;
            return;
        }

        if (rb != null)
            rb.constraints = RigidbodyConstraints.None;

        isPickingUp = false;

        collideWithObject = false;
        rotateBackCounter = 0;
    }

    private void FixedUpdate()
    {
        // During contact each collision callback resets the counter to 0, so requireToRotate
        // becomes true only after a full timeBeforeRotateBegin without contact.
        if (collideWithObject && requireToRotate)
            return;

        if (rotateBackCounter >= timeBeforeRotateBegin)
            requireToRotate = true;
        else
            rotateBackCounter += Time.deltaTime;
    }

    #region Function Use To Check Collider Status
    private void OnCollisionEnter(Collision colli)
	{
        // Unity sends collision messages to disabled scripts too, so these handlers act only while
        // the component is enabled, that is, while the object is picked up.
        if (!enabled)
            return;

        if (AT.colliderAndDrop)
        {
            // Dropping the object ends handling here and leaves the contact flags untouched.
            GameManager.playerBehaviourScript.ReleaseHoldingObject();
            return;
        }

        collideWithObject = true;
        requireToRotate = false;
        rotateBackCounter = 0;
	}
	
	private void OnCollisionStay(Collision colli)
	{
        if (!enabled)
            return;

        collideWithObject = true;
        requireToRotate = false;
        rotateBackCounter = 0;
	}
	
	private void OnCollisionExit(Collision colli)
	{
        if (!enabled)
            return;

        collideWithObject = false;
        rotateBackCounter = 0;
	}
    #endregion
}
