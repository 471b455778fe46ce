/*
 * Mouse look for play without VR. Yaw turns YRotateObject and pitch turns XRotateObject. Each
 * object follows an accumulated local rotation that starts from its rotation in Awake and is
 * clamped to a total arc every frame.
 */
using UnityEngine;
using UnityEngine.VR;

public class SimpleCameraControl : MonoBehaviour
{
    public GameObject YRotateObject;
    public GameObject XRotateObject;

    [Header("Simple Camera Control")]
    public float maxRotationYAngle = 120;
    public float maxRotationXAngle = 90;

    float mouseSpeed;

    //default rotation values
    Quaternion defRotX;
    Quaternion defRotY;

    void Awake()
    {
        // A missing MouseSpeed key reads as 0, and then the camera does not turn.
        mouseSpeed = PlayerPrefs.GetFloat(GeneralKeyName.MouseSpeed.ToString());
        defRotX = XRotateObject.transform.localRotation;
        defRotY = YRotateObject.transform.localRotation;
    }

	void Start () 
	{

	}

    void LateUpdate()
	{
        // While a headset is active, the mouse look is skipped.
        if (isVRAvailable()) return;

        CemaraControl();
	}

    void CemaraControl()
    {
        // Read the mouse input axis
        float rotationX = Input.GetAxis("Mouse X") * mouseSpeed * 50f * Time.deltaTime;
        float rotationY = Input.GetAxis("Mouse Y") * mouseSpeed * 50f * Time.deltaTime;

        defRotY *= Quaternion.Euler(0, rotationX, 0);
        //store the clamped rotation, so that turning back past the limit moves at once
        defRotY = ClampRotationAroundYAxis(defRotY);
        YRotateObject.transform.localRotation = defRotY;

        defRotX *= Quaternion.Euler(-rotationY, 0, 0);
        defRotX = ClampRotationAroundXAxis(defRotX);
        XRotateObject.transform.localRotation = defRotX;
    }

    bool isVRAvailable()
    {
       bool returnValue = false;

        if (VRSettings.enabled && VRDevice.isPresent) 
        { 
            returnValue = true; 
        }

        return returnValue;
    }



    /// <summary>
    /// Dividing by w sets w to 1, so the y part equals the tangent of half the angle. Atan recovers
    /// the angle, which is clamped to half the arc each way (120 gives ±60 degrees) and then
    /// written back as a tangent.
    /// </summary>
    Quaternion ClampRotationAroundYAxis(Quaternion q)
    {
        q.x /= q.w;
        q.y /= q.w;
        q.z /= q.w;
        q.w = 1.0f;

        float angleY = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.y);
        angleY = Mathf.Clamp(angleY, -maxRotationYAngle / 2.0f, maxRotationYAngle / 2.0f);
        q.y = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleY);

        return q;
    }

    /// <summary>
    /// The same steps run on the x part, so the default of 90 limits pitch to ±45 degrees.
    /// </summary>
    Quaternion ClampRotationAroundXAxis(Quaternion q)
    {
        q.x /= q.w;
        q.y /= q.w;
        q.z /= q.w;
        q.w = 1.0f;

        float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);
        angleX = Mathf.Clamp(angleX, -maxRotationXAngle / 2.0f, maxRotationXAngle / 2.0f);
        q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

        return q;
    }
}
