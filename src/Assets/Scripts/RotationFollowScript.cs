/*
 * Adds a small mouse-driven sway to moveTarget in desktop play, and in VR makes this object copy
 * the headset camera's pose. Each frame, Update runs NewUpdateRotation. It reads this frame's
 * mouse movement, builds an offset position and rotation from the local pose captured in Start,
 * and eases moveTarget toward them. The sway therefore lags the mouse and settles back once the
 * mouse stops. It freezes during examine or interact clicks. The offset is zeroed in phone memory
 * mode, while the player is caught, or when fps is disabled.
 */
using UnityEngine;
using UnityEngine.VR;

[AddComponentMenu("Project/Player/Rotation Script")]
public class RotationFollowScript : MonoBehaviour
{
    [System.Serializable]
    public class SmoothSpeed
    {
        public float normalSmoothSpeed;
        public float normalMoveAmount;

        [Space(4)]
        public float cameraSmoothSpeed;
        public float cameraMoveAmount;
    }

    /// <summary>
    /// Holds per-axis speeds and amounts for normal play and for phone camera mode. The script
    /// keeps one instance for position and one for rotation.
    /// </summary>
    [System.Serializable]
	public class CameraSmoothData
	{
        public float normalSmoothSpeedOnX;
        public float normalMoveAmountOnX;

        [Space(5)]
        public float normalSmoothSpeedOnY;
        public float normalMoveAmountOnY;


        [Space(5)]
        public float cameraSmoothSpeedOnX;
        public float cameraMoveAmountOnX;

        [Space(5)]
        public float cameraSmoothSpeedOnY;
        public float cameraMoveAmountOnY;
	}

    /// <summary>
    /// Working speeds and amounts. Start loads them from the normal sets, and UpdateSmoothSpeed
    /// swaps them.
    /// </summary>
    [HideInInspector]
    public float moveAmountOnX = 2;
    float moveAmountOnY = 2;
    [HideInInspector]
    public float rotateAmountOnX = 2;
    float rotateAmountOnY = 2;

    float moveSpeedOnX = 2;
    float moveSpeedOnY = 2;

    float rotateSpeedOnX = 2;
    float rotateSpeedOnY = 2;

    public CameraSmoothData cameraSmoothSpeedData;

    [Space(10f)]
    public CameraSmoothData cameraRotateSpeedData;

    [Space(10f)]
    public GameObject moveTarget;

    float moveOnX;
    float moveOnY;

    /// <summary>
    /// The local pose of this transform at Start. Offsets are measured from it but applied to
    /// moveTarget.
    /// </summary>
    Vector3 defaultPos;
    Vector3 newTargetPos;

    Quaternion defaultRot;
    Quaternion newTargetRot;

    GameObject VRCamera;
    PlayerBehaviorScript playerBehaviourScript;

    float xVel;
    float yVel;
    Vector3 refVel;
    float rotSpeedX;
    float rotSpeedY;

    void Start()
    {
        defaultRot = transform.localRotation;
        defaultPos = transform.localPosition;

        //smooth speed data
        moveSpeedOnX = cameraSmoothSpeedData.normalSmoothSpeedOnX;
        moveSpeedOnY = cameraSmoothSpeedData.normalSmoothSpeedOnY;
        moveAmountOnX = cameraSmoothSpeedData.normalMoveAmountOnX;
        moveAmountOnY = cameraSmoothSpeedData.normalMoveAmountOnY;

        rotateSpeedOnX = cameraRotateSpeedData.normalSmoothSpeedOnX;
        rotateSpeedOnY = cameraRotateSpeedData.normalSmoothSpeedOnY;
        rotateAmountOnX = cameraRotateSpeedData.normalMoveAmountOnX;
        rotateAmountOnY = cameraRotateSpeedData.normalMoveAmountOnY;

        //setting player behavior script
        playerBehaviourScript = GetComponentInParent<PlayerBehaviorScript>();
        VRCamera = GameManager.playerBehaviourScript.mainCameraObject;
    }

    void FixedUpdate()
    {
    }

    void Update()
    {
        NewUpdateRotation();
    }

    void NewUpdateRotation()
    {
        // In VR the sway is skipped, and only the pose copy runs.
        if(VRDevice.isPresent && VRSettings.enabled)
        {
            VRRotate();
            return;
        }

        // During examine or interact the method returns before easing, so moveTarget holds its
        // current pose instead of settling.
        if (playerBehaviourScript.leftClickBeahviour == PlayerBehaviorScript.LeftClickBehaviour.Examine 
            || playerBehaviourScript.leftClickBeahviour == PlayerBehaviorScript.LeftClickBehaviour.Interact) return;

        if (playerBehaviourScript.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Phone_Memory
          && !playerBehaviourScript.playerGetCatch && playerBehaviourScript.fpsEnable)
        {
            // Scaling by deltaTime keeps the offset small: Mouse Y of 1 over a 0.02 s frame gives
            // 0.02.
            moveOnX = Input.GetAxis("Mouse X") * Time.deltaTime;
            moveOnY = Input.GetAxis("Mouse Y") * Time.deltaTime;
        }
        else
        {
            moveOnX = moveOnY = 0;
        }
        

        // With moveOnY at 0.02, the position drops 0.02 on y and the raw quaternion gets an x of
        // -0.16. The factors 8 and 5 tilt vertical movement more than horizontal. The quaternion
        // is not unit length, but Quaternion.Lerp normalizes its result.
        Vector3 pos = defaultPos + new Vector3(-moveOnX, -moveOnY, 0f);
        Quaternion rot = defaultRot * new Quaternion(-moveOnY * 8, -moveOnX * 5, 0, 1);

        // A Lerp factor of 5 × deltaTime closes about 8% of the gap per frame at 60 fps. When
        // input drops to zero, the targets fall back to the defaults and moveTarget drifts home.
        moveTarget.transform.localPosition = Vector3.Lerp(moveTarget.transform.localPosition, pos, 5f * Time.deltaTime);
        moveTarget.transform.localRotation = Quaternion.Lerp(moveTarget.transform.localRotation, rot, 5f * Time.deltaTime);
    }

    void UpdateRotation()
    {
        if (VRDevice.isPresent && VRSettings.enabled)
        {
            VRRotate();
            return;
        }

		if (playerBehaviourScript.leftClickBeahviour == PlayerBehaviorScript.LeftClickBehaviour.Examine 
			|| playerBehaviourScript.leftClickBeahviour == PlayerBehaviorScript.LeftClickBehaviour.Interact)
			return;

        if (playerBehaviourScript.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Phone_Memory
          && !playerBehaviourScript.playerGetCatch)
        {
            moveOnX = Input.GetAxis("Mouse X") * Time.deltaTime;
            moveOnY = Input.GetAxis("Mouse Y") * Time.deltaTime;
        }
        else
        {
            moveOnX = moveOnY = 0;
        }

        //debug input for editor
        Debug.Log((Input.GetAxis("Mouse X") * Time.deltaTime) + ", " + (Input.GetAxis("Mouse Y") * Time.deltaTime));

        newTargetPos = new Vector3(Mathf.Clamp((defaultPos.x - moveOnX * moveAmountOnY), -0.005f, 0.005f),
            Mathf.Clamp((defaultPos.y - moveOnY * moveAmountOnY), -0.005f, 0.005f), defaultPos.z);
        newTargetRot = new Quaternion(defaultRot.x + (moveOnY * rotateAmountOnY), defaultRot.y - (moveOnX * rotateAmountOnX), defaultRot.z, defaultRot.w);

        moveTarget.transform.localRotation = newTargetRot;
        moveTarget.transform.localPosition = newTargetPos;


    }

    Quaternion GetNewRot()
    {
        return new Quaternion(
        Mathf.LerpAngle(moveTarget.transform.localRotation.x,
                        newTargetRot.x,
                        rotateSpeedOnY * Time.deltaTime),
        Mathf.LerpAngle(moveTarget.transform.localRotation.y,
                        newTargetRot.y,
                        rotateSpeedOnX * Time.deltaTime),
        Mathf.LerpAngle(moveTarget.transform.localRotation.z,
                        newTargetRot.z,
                        rotateSpeedOnX * Time.deltaTime),
        moveTarget.transform.localRotation.w);
    }

    Vector3 GetNewPos()
    {
        return new Vector3(Mathf.Lerp(moveTarget.transform.localPosition.x, newTargetPos.x, moveSpeedOnX * Time.deltaTime),
            Mathf.Lerp(moveTarget.transform.localPosition.y, newTargetPos.y, moveSpeedOnY * Time.deltaTime),
            moveTarget.transform.localPosition.z);
    }


    /// <summary>
    /// Phone Camera mode loads the camera sets, and every other mode restores the normal sets.
    /// </summary>
    public void UpdateSmoothSpeed(PlayerBehaviorScript.PhoneModeStat phoneModeStat)
    {
        if(phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera)
        {
            moveSpeedOnX = cameraSmoothSpeedData.cameraSmoothSpeedOnX;
            moveAmountOnX = cameraSmoothSpeedData.cameraMoveAmountOnX;
            moveSpeedOnY = cameraSmoothSpeedData.cameraSmoothSpeedOnY;
            moveAmountOnY = cameraSmoothSpeedData.cameraMoveAmountOnY;

            rotateSpeedOnX = cameraRotateSpeedData.cameraSmoothSpeedOnX;
            rotateAmountOnX = cameraRotateSpeedData.cameraMoveAmountOnX;
            rotateSpeedOnY = cameraRotateSpeedData.cameraSmoothSpeedOnY;
            rotateAmountOnY = cameraRotateSpeedData.cameraMoveAmountOnY;
        }
        else
        {
            moveSpeedOnX = cameraSmoothSpeedData.normalSmoothSpeedOnX;
            moveAmountOnX = cameraSmoothSpeedData.normalMoveAmountOnX;
            moveSpeedOnY = cameraSmoothSpeedData.normalSmoothSpeedOnY;
            moveAmountOnY = cameraSmoothSpeedData.normalMoveAmountOnY;

            rotateSpeedOnX = cameraRotateSpeedData.normalSmoothSpeedOnX;
            rotateAmountOnX = cameraRotateSpeedData.normalMoveAmountOnX;
            rotateSpeedOnY = cameraRotateSpeedData.normalSmoothSpeedOnY;
            rotateAmountOnY = cameraRotateSpeedData.normalMoveAmountOnY;
        }
    }

    /// <summary>
    /// Copies the VR camera's world position and rotation directly each frame, with no easing.
    /// </summary>
    void VRRotate()
    {
        transform.position = VRCamera.transform.position;
        transform.rotation = VRCamera.transform.rotation;
    }
}
