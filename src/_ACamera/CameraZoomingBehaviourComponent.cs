/*
 * Steps a camera's field of view through the FOV_Value list with the mouse wheel and eases the
 * camera toward the selected value every frame. Scrolling up moves one entry forward, scrolling
 * down one entry back, and the index is kept within the array. Each scroll also tells the hint
 * system about zoom mode unless the game is a demo. Enabling the component shows the
 * scroll-to-zoom hint, and disabling it hides that hint and switches to the look-for-doll hint.
 */
using UnityEngine;

[AddComponentMenu("Project/Phone/Camera Zooming Component")]
public class CameraZoomingBehaviourComponent : MonoBehaviour
{
    #region Inspector Serialize

    [Header("Camera To Zoom")]
    public Camera targetCamera;

    [Header("Zoom Details")]
    public float[] FOV_Value = { 70, 50, 30 };
    public float fovAdjustSpeed = 67;

    #endregion
    #region Local Variables
    /// <summary>
    /// Index into FOV_Value. It starts at 0, so a new component aims at the first entry, which is
    /// 70 by default.
    /// </summary>
    private int currentZoomValue;
    private float deltaTime;

    #endregion
    //--------------------------------------------------

    private void Awake()
    {
        // Captured once, so the lerp factor fovAdjustSpeed * deltaTime stays the same for the
        // component's whole life. For example, at 60 fps it is 67 * 0.0167, about 1.1, which
        // Mathf.Lerp clamps to 1.
        deltaTime = Time.deltaTime;
    }

    private void OnEnable()
    {
        if (HintSystemScript.instance != null)
        {
            HintSystemScript.instance.ZoomHint_DisplayScrollToZoomGuideText();
        }
    }

    private void OnDisable()
    {
        if (HintSystemScript.instance != null)
        {
            HintSystemScript.instance.ZoomHint_HideHintGuide();
            HintSystemScript.instance.Hint_LookForDoll();
        }
    }

    private void Update()
    {
        ZoomBehaviourV2();
    }

    void ZoomBehaviourV2()
    {
        //--------------------------------------------

        if (RIKInputManager.GetMouseScrollAxis() >= 0.01f)
        {
            if (currentZoomValue >= 0 && currentZoomValue <= FOV_Value.Length - 1)
            {
                currentZoomValue += 1;

                // The clamp stops the index going past either end. With three entries at index 2,
                // scrolling up gives 3, clamped back to 2. At index 0, scrolling down gives -1,
                // clamped to 0.
                currentZoomValue = Mathf.Clamp(currentZoomValue, 0, (FOV_Value.Length - 1));
            }

            // Needs GameManager.GMSelf to be set. In a full game it also needs
            // HintSystemScript.instance, which is not null-checked here.
            if (!GameManager.GMSelf.demoGame)
            {
                HintSystemScript.instance.ZoomHint_ZoomMode();
            }

        }

        //--------------------------------------------

        if (RIKInputManager.GetMouseScrollAxis() <= -0.01f)
        {
            if (currentZoomValue >= 0 && currentZoomValue <= FOV_Value.Length - 1)
            {
                currentZoomValue -= 1;

                currentZoomValue = Mathf.Clamp(currentZoomValue, 0, (FOV_Value.Length - 1));
            }

            if (!GameManager.GMSelf.demoGame)
            {
                HintSystemScript.instance.ZoomHint_ZoomMode();
            }
        }

        // Lerping...
        targetCamera.fieldOfView = Mathf.Lerp(targetCamera.fieldOfView, FOV_Value[currentZoomValue], fovAdjustSpeed * deltaTime);
    }
}
