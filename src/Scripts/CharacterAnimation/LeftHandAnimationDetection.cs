/*
 * Reaches the left hand toward whatever the camera looks at. Every 0.5 s a timer casts a ray from
 * the camera. On a tagged, pick-up or holdable target it raises animator layer 3, fires the "Wait"
 * trigger and records a clamped target point; otherwise it fires "Cancel Wait". FixedUpdate glides
 * a child target object toward that point, and OnAnimatorIK fades the left-hand IK weight in or
 * out through a shared smoothed value, stepping aside whenever layer 2 is active. The same timer
 * then re-asserts the trigger that matches the current state.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class LeftHandAnimationDetection : MonoBehaviour
{
    [Header("Raycast")]
    [SerializeField] private float rayDistance = 3f;
    [Header("Manual Bend")]
    [SerializeField] private float minDistanceToNotManualBend = 3f;

    private GameObject mainCamera;
    private Animator anim;
    private PlayerAnimation playerAnimation;
    private PlayerBehaviorScript playerBehaviourScript;

    private int waitAnim = Animator.StringToHash("Wait"); // Warn. Check parameter state, because i use this paramter too.
    private int cancelWaitAnim = Animator.StringToHash("Cancel Wait");

    private string sisterTag = "Sister Spirit";
    public LayerMask raycastLayer;

    /// <summary>
    /// Stays true from the hit that starts a reach until a cancel; it gates the smoothing, the
    /// direction of the IK weight and the fault check.
    /// </summary>
    private bool useIK = false;
    private Vector3 holdTargetPosition;
    private Vector3 currentTargetPosition;

    [Header("IK Animation")]
    [SerializeField]
    private float m_GoOutDuration = 5;
    [SerializeField]
    private float m_ComeBackDuration = 1;
    [SerializeField]
    private AnimationCurve m_HandSpeedCurve;

    /// <summary>
    /// Both fade directions share this value, so reversing mid-fade continues from the current
    /// value instead of jumping.
    /// </summary>
    private float currentIKAnimationCurveValue;
    private float currentCurveSpeed;

    private GameObject handTargetPoint;
    private Vector3 handMoveSpeed = Vector3.zero;
    /// <summary>
    /// Caches the last checked object and its AssetTag, so repeat hits on the same object skip the
    /// component lookup in IsPickUpCheck.
    /// </summary>
    private GameObject gc_Gameobject;
    private AssetTag gc_AssetTag;

    void Start ()
    {
        anim = GetComponent<Animator>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerBehaviourScript = GetComponent<PlayerBehaviorScript>();
        // The target is a separate child object, so its position can be damped across physics
        // steps and then read by the IK pass.
        handTargetPoint = new GameObject("Hand Target Point");
        handTargetPoint.transform.parent = transform;
        handTargetPoint.transform.localPosition = Vector3.zero;
        mainCamera = GetComponent<RigidbodyFirstPersonController>().cam.gameObject;

        InvokeRepeating("RaycastAndFaultCheck", 0.1f, 0.5f);
	}

    void FixedUpdate()
    {
        UpdateCurrentHoldingPosition();
    }

	void RaycastAndFaultCheck()
    {
        if (!(gameObject.activeInHierarchy))
        {
            return;
        }

        RaycastObjectCheck();
        FaultCheck();
    }

    void RaycastObjectCheck()
    {
        // Reads as (active and sprinting) or hold behaviour disabled; either one cancels a running
        // reach and skips the ray.
        if (gameObject.activeSelf && playerAnimation.IsPlayerSprint() || playerBehaviourScript.disableHoldItemBehaviour)
        {
            if (useIK)
            {
                useIK = false;
                anim.SetTrigger(cancelWaitAnim);
            }

            return;
        }

        var ray = new Ray(mainCamera.transform.position, mainCamera.transform.forward);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, rayDistance, raycastLayer))
        {
            if (hit.collider.gameObject.CompareTag(sisterTag) || IsPickUpCheck(hit.collider.gameObject) || IsHoldableCheck(hit.collider.gameObject))
            {
                // Wait fires only while layer 3 is below full weight, so repeated hits on later
                // ticks don't re-fire it during a reach.
                if (anim.GetLayerWeight(3) != 1f)
                {
                    anim.SetLayerWeight(3, 1f);
                    anim.SetLayerWeight(3, 1f);
                    anim.SetTrigger(waitAnim);
                    useIK = true;
                }
                holdTargetPosition = hit.point;

                BendCheck();

                // Shifts the point 0.15 units to the camera's left.
                holdTargetPosition = holdTargetPosition + (-mainCamera.transform.right * 0.15f);
            }
            else
            {
                if (useIK)
                {
                    useIK = false;
                    anim.SetTrigger(cancelWaitAnim);
                }
            }
        }
        else
        {
            if (useIK)
            {
                useIK = false;
                anim.SetTrigger(cancelWaitAnim);
            }
        }
    }

    void UpdateCurrentHoldingPosition()
    {
        if (useIK && !playerBehaviourScript.disableHoldItemBehaviour)
        {
            // Half-second damping makes the hand drift to a new hit point rather than jump; it
            // runs only while reaching.
            handTargetPoint.transform.position = Vector3.SmoothDamp(handTargetPoint.transform.position, holdTargetPosition, ref handMoveSpeed, 0.5f);
        }
    }

    void BendCheck()
    {
        float distanceHold = Vector3.Distance(mainCamera.transform.position, holdTargetPosition);

        // With minDistanceToNotManualBend 3 and a hit 3.4 units away, the point moves to 3 units
        // straight along the camera's forward.
        if(distanceHold > minDistanceToNotManualBend)
        {
            holdTargetPosition = mainCamera.transform.position + (mainCamera.transform.forward * minDistanceToNotManualBend);
        }
    }

    void OnAnimatorIK()
    {
        // Layer 2 drives the left hand while it is weighted, so this pass yields to it.
        if (anim.GetLayerWeight(2) != 0)
        {
            return;
        }

        if (useIK)
        {
            anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, GetNewWeight(1f, m_GoOutDuration));
            anim.SetIKPosition(AvatarIKGoal.LeftHand, handTargetPoint.transform.position);
        }
        else if(anim.GetLayerWeight(3) != 0)
        {
            anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, GetNewWeight(0f, m_ComeBackDuration));
            anim.SetIKPosition(AvatarIKGoal.LeftHand, handTargetPoint.transform.position);
            // Tying layer 3 to the IK weight fades the layer out together with the hand.
            anim.SetLayerWeight(3, anim.GetIKPositionWeight(AvatarIKGoal.LeftHand));
        }
    }

    float GetNewWeight(float target, float duration)
    {
        currentIKAnimationCurveValue = Mathf.SmoothDamp(currentIKAnimationCurveValue, target, ref currentCurveSpeed, duration);
        // The curve reshapes the damped progress between 0 and 1 into the weight that is actually
        // applied.
        return m_HandSpeedCurve.Evaluate(currentIKAnimationCurveValue);
    }

    bool IsPickUpCheck(GameObject gObject)
    {
        bool result = false;

        if (gc_Gameobject != gObject)
        {
            gc_Gameobject = gObject;
            gc_AssetTag = gObject.GetComponent<AssetTag>();
        }

        if(gc_AssetTag != null)
        {
            if (gc_AssetTag.isPickUpObject == true)
            {
                result = true;
            }
        }

        return result;
    }

    bool IsHoldableCheck(GameObject gObject)
    {
        bool result = false;

        if (gc_Gameobject != gObject)
        {
            gc_Gameobject = gObject;
            gc_AssetTag = gObject.GetComponent<AssetTag>();
        }

        AssetTag tag = gObject.GetComponent<AssetTag>();

        if (tag != null)
        {
            // A holdable object needs the hold flag and a disabled PickUpObjectChecking component;
            // a door tag qualifies on its own.
            if (tag.isHoldAble == true && gObject.GetComponent<PickUpObjectChecking>().enabled != true)
            {
                result = true;
            }

            if (tag.extraAssetTag == ExtraTag.Door)
            {
                result = true;
            }
        }

        return result;
    }

    void FaultCheck()
    {
        /* 
            Safety net that keeps the animator state in line with useIK.

            While IK is in use, the state on layer 3 must be tagged "Left Hand Wait";
            otherwise the "Wait" trigger is set again.
            While IK is not in use, the state must be tagged "Left Hand Wait Nothing";
            otherwise the "Cancel Wait" trigger is set again.
        */

        if (useIK)
        {
            if (!anim.GetCurrentAnimatorStateInfo(3).IsTag("Left Hand Wait"))
            {
                anim.SetTrigger(waitAnim);
            }
        }
        else
        {
            if (!anim.GetCurrentAnimatorStateInfo(3).IsTag("Left Hand Wait Nothing"))
            {
                anim.SetTrigger(cancelWaitAnim);
            }
        }
    }
}
