using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using InControl;


/// <summary>
/// Drives a UI cursor with the left stick and, through the listed graphic raycasters, clicks the
/// button or drags the slider found under it.
/// </summary>
public class PointerScript : MonoBehaviour
{
    PointerScheme pointer;

    [Header("Pointer")]
    [SerializeField]
    RectTransform rTransform;

    Vector3 pointerMovement;

    GameObject rRayObject;
    Button rButton;
    Slider rSlider;

    PointerEventData pointerEventData;
    EventSystem eventSystem;

    [Header("Raycaster")]
    public List<GraphicRaycaster> graphicRaycasters = new List<GraphicRaycaster>();

    void Start()
    {
        pointer = new PointerScheme();

        eventSystem = EventSystem.current;
        pointerEventData = new PointerEventData(eventSystem);
    }

    //Each frame in real time: the pause menu stops the time scale, and FixedUpdate with it
    void LateUpdate()
    {
        //pointer movement
        pointerMovement = new Vector3(pointer.axisX, pointer.axisY, 0) * 200 * Time.unscaledDeltaTime;
        // With the stick fully over, the cursor moves 200 units a second. At 60 frames a second
        // that is about 3.3 units a frame.
        rTransform.position += pointerMovement;

        //raycaster
        PointerRaycaster();
    }

    /// <summary>
    /// Acts on the button or slider found by the previous frame's LateUpdate raycast, since Update
    /// runs before LateUpdate.
    /// </summary>
    void Update()
    {
        //input
        if (pointer.pointerInteractButton.WasPressed && rButton != null)
        {
            rButton.onClick.Invoke();
        }

        if(pointer.pointerInteractButton.IsPressed && rSlider != null)
        {
            // Changes the value by up to 1 a second in the slider's own units, whatever its min
            // and max.
            rSlider.value += pointer.axisX * Time.unscaledDeltaTime;
        }
    }

    void PointerRaycaster()
    {
        //pointer event data
        pointerEventData = new PointerEventData(eventSystem);
        // GraphicRaycaster tests this as a screen position, so it hits what is drawn under the
        // cursor when the cursor's world position is in screen pixels, as on a screen-space
        // overlay canvas.
        pointerEventData.position = rTransform.position;

        // Every raycaster appends to this one list in the order of graphicRaycasters, and the list
        // is not sorted across them. The first entry therefore comes from the first raycaster with
        // a hit.
        List<RaycastResult> results = new List<RaycastResult>();

        //raycast graphic
        foreach(var graphic in graphicRaycasters)
        {
            graphic.Raycast(pointerEventData, results);
        }

        //a slider held under the pointer is dragged until the release, wherever the pointer goes
        if(pointer.pointerInteractButton.IsPressed && rSlider != null)
        {
            return;
        }

        //over no UI element: nothing left to click or drag
        if(results.Count == 0)
        {
            rRayObject = null;
            rButton = null;
            rSlider = null;
        }

        //check hit entry: the topmost one only, the ones below it (the panel behind a button) take nothing from it
        foreach(var entry in results)
        {
            //filter repeatitive raycast on same button continuously
            if(entry.gameObject != rRayObject)
            {
                //reset variable
                rRayObject = entry.gameObject;
                Debug.Log(rRayObject.name);

                //check for button
                if(entry.gameObject.GetComponent<Button>())
                {
                    rButton = entry.gameObject.GetComponent<Button>();
                    rSlider = null;
                }
                else if(entry.gameObject.GetComponent<Slider>())
                {
                    rButton = null;
                    rSlider = entry.gameObject.GetComponent<Slider>();
                }
                else
                {
                    rButton = null;
                    rSlider = null;
                }

                
            }
            break;
        }
    }
}

public class PointerScheme : PlayerActionSet
{
    public PlayerAction leftAxis;
    public PlayerAction rightAxis;
    public PlayerAction upAxis;
    public PlayerAction downAxis;
    public PlayerAction pointerInteractButton;

    public OneAxisInputControl axisX;
    public OneAxisInputControl axisY;

    public PointerScheme()
    {
        leftAxis = CreatePlayerAction("Left Axis");
        rightAxis = CreatePlayerAction("Right Axis");
        upAxis = CreatePlayerAction("Up Axis");
        downAxis = CreatePlayerAction("Down Axis");
        pointerInteractButton = CreatePlayerAction("Pointer Press");

        axisX = CreateOneAxisPlayerAction(leftAxis, rightAxis);
        axisY = CreateOneAxisPlayerAction(downAxis, upAxis);

        //setting default bindings
        leftAxis.AddDefaultBinding(InputControlType.LeftStickLeft);
        rightAxis.AddDefaultBinding(InputControlType.LeftStickRight);
        upAxis.AddDefaultBinding(InputControlType.LeftStickUp);
        downAxis.AddDefaultBinding(InputControlType.LeftStickDown);
        pointerInteractButton.AddDefaultBinding(InputControlType.Action1);
    }

}
