/*
 * Drives the animator's IK for the head, right hand, right elbow and left hand. The right-hand
 * target is sampled on a fixed repeating timer and chased each frame with smoothed position and
 * rotation, except in VR, where it snaps. Camera phone mode bypasses the smoothing. The left hand
 * follows its target only when animator layer 2 is fully weighted, taking its weight from an
 * animator float, and is cleared when layers 2 and 3 are both off.
 */
using UnityEngine;
using UnityEngine.VR;

[AddComponentMenu("Project/Player/Animation/IK Script")]
public class IKScript : MonoBehaviour {
    PlayerBehaviorScript pbs;

    public Animator anim;
    public Transform lookObject;

    [Header("Head IK")]
    public bool useHeadIK = true;

    [Header("Right Hand IK")]
    public bool useHandIK = true;
    public AnimationCurve handUpdateSpeedCurve;
    public Transform phoneHolding;
    public Transform actualHandPoint;
    /// <summary>
    /// Holds the last measured angle, in degrees, between the smoothed and the actual phone
    /// rotation.
    /// </summary>
    float angleDiffMoveDegree;

    [SerializeField]
    private float maxRotationMoveDegree = 1f;

    [Header("Left Hand IK")]
    public Transform leftHandTargetIK;

    [Header("Right Hand Elbow")]
    public GameObject elbowPoint;

    float leftHandAnimationLayerWeight;

    int leftHandWeightAC = Animator.StringToHash("LeftHandIKWeight");

    Vector3 rightHandVel;
    Vector3 lastHoldingPos;
    Quaternion targetRotation;

    void Start ()
    {
        pbs = GetComponent<PlayerBehaviorScript>();
        // Starting the hand at the phone position keeps the damping from sweeping it in from
        // elsewhere on the first frames.
        actualHandPoint.position = lastHoldingPos = phoneHolding.position;
        targetRotation = phoneHolding.rotation;

        // Samples the phone position every 0.015 s regardless of frame rate; the hand then damps
        // toward that sample rather than the live position.
        InvokeRepeating("UpdatePhoneHoldingPos", 0.01f, 0.015f);
    }
	
	void Update ()
    {

        if (anim.GetLayerWeight(2) == 1)
        {
            // The weight is read only while layer 2 is fully on, so otherwise it keeps its last
            // value.
            leftHandAnimationLayerWeight = anim.GetFloat(leftHandWeightAC);
        }

        if (VREnable() == false)
        {
            IKRightHandUpdate();
            IKRightHandRotUpdate();
        }
        else
        {
            actualHandPoint.position = lastHoldingPos = phoneHolding.position;
            targetRotation = phoneHolding.rotation;
        }
    }

    void IKRightHandRotUpdate()
    {
        Quaternion phoneRot = phoneHolding.rotation;
        angleDiffMoveDegree = Quaternion.Angle(targetRotation, phoneRot);

        // The step grows with the gap: with maxRotationMoveDegree 1 and a 20 degree gap, it turns
        // 5 degrees this frame, so large gaps close fast and small ones settle slowly.
        float rotationSpeed = maxRotationMoveDegree + angleDiffMoveDegree / 5;


        targetRotation = Quaternion.RotateTowards(targetRotation, phoneRot, rotationSpeed);
    }

    void IKRightHandUpdate()
    {
        if (pbs.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera)
        {
            Vector3 handPosition = actualHandPoint.position;
            float distance = Vector3.Distance(handPosition, lastHoldingPos);
            // The curve maps the remaining distance to the smoothing time, so its shape decides
            // how quickly the hand catches up at each range.
            handPosition = Vector3.SmoothDamp(handPosition, lastHoldingPos, ref rightHandVel, handUpdateSpeedCurve.Evaluate(distance));
            actualHandPoint.position = handPosition;
        }
        else
        {
            actualHandPoint.position = phoneHolding.position;
        }
    }

    void UpdatePhoneHoldingPos()
    {
        lastHoldingPos = phoneHolding.position;
    }

	void OnAnimatorIK()
	{
        if (useHeadIK)
        {
            anim.SetLookAtWeight(1);
            anim.SetLookAtPosition(lookObject.position);
        }

        if (useHandIK)
        {
            // Weights are written only when they differ from the wanted value.
            if (anim.GetIKPositionWeight(AvatarIKGoal.RightHand) != 1)
            {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
            }

            if(anim.GetIKRotationWeight(AvatarIKGoal.RightHand) != 1)
            {
                anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
            }

            if (pbs.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera)
            {
                anim.SetIKPosition(AvatarIKGoal.RightHand, actualHandPoint.position);
                anim.SetIKRotation(AvatarIKGoal.RightHand, targetRotation);
            }
            else
            {
                anim.SetIKPosition(AvatarIKGoal.RightHand, phoneHolding.position);
                anim.SetIKRotation(AvatarIKGoal.RightHand, phoneHolding.rotation);
            }

            
        }
        else
        {
            if (anim.GetIKPositionWeight(AvatarIKGoal.RightHand) != 0)
            {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
            }

            if (anim.GetIKRotationWeight(AvatarIKGoal.RightHand) != 0)
            {
                anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
            }
        }

        //hint
        if (elbowPoint.activeSelf)
        {
            anim.SetIKHintPositionWeight(AvatarIKHint.RightElbow, 1f);
            anim.SetIKHintPosition(AvatarIKHint.RightElbow, elbowPoint.transform.position);
        }
        else
        {
            anim.SetIKHintPositionWeight(AvatarIKHint.RightElbow, 0f);
        }

        // When layer 2 is only partly weighted, or layer 2 is off but layer 3 is on, this script
        // leaves the left-hand weights as they are.
        if (anim.GetLayerWeight(2) == 1)
        {
            anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandAnimationLayerWeight);
            anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandAnimationLayerWeight);

            anim.SetIKPosition(AvatarIKGoal.LeftHand, leftHandTargetIK.position);
            anim.SetIKRotation(AvatarIKGoal.LeftHand, leftHandTargetIK.rotation);
        }
        else if(anim.GetLayerWeight(2) == 0 && anim.GetLayerWeight(3) == 0)
        {
            anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
            anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
        }
        

    }

    bool VREnable()
    {
        // Reports VR when either a device is present or VR settings are enabled.
        if (!VRDevice.isPresent && !UnityEngine.VR.VRSettings.enabled)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
