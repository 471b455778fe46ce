using UnityEngine;

/// <summary>
/// The game's input queries: one InputScheme (InControl action set), created on first use, answers them all
/// </summary>
public class RIKInputManager
{
    #region Input Scheme
    private static InputScheme inputScheme;

    //Created once, the first time any query is made
    private static InputScheme Scheme
    {
        get
        {
            if (inputScheme == null)
            {
                inputScheme = new InputScheme();
            }
            return inputScheme;
        }
    }
    #endregion

    #region Fire Buttons
    //Left click / left trigger held
    public static bool IsFire1()
    {
        return Scheme.Fire1.IsPressed;
    }

    public static bool IsFire1Down()
    {
        return Scheme.Fire1.WasPressed;
    }

    public static bool IsFire1Up()
    {
        return Scheme.Fire1.WasReleased;
    }

    //Right click / right trigger: camera mode
    public static bool IsFire2Down()
    {
        return Scheme.Fire2.WasPressed;
    }

    public static bool IsFire2Up()
    {
        return Scheme.Fire2.WasReleased;
    }
    #endregion

    #region Phone Modes
    public static bool IsFlashLightMode()
    {
        return Scheme.FlashLightButton.WasPressed;
    }

    public static bool IsPhoneMemoryMOde()
    {
        return Scheme.PhoneMemoryButton.WasPressed;
    }

    public static bool IsRecordingModeTrigger()
    {
        return Scheme.RecordingButton.WasPressed;
    }

    public static bool GalleryMode()
    {
        return Scheme.GalleryButton.WasPressed;
    }
    #endregion

    #region Player
    //Crouch while held
    public static bool IsPlayerCouch()
    {
        return Scheme.Couch.IsPressed;
    }

    public static bool IsPlayerCouchRelease()
    {
        return Scheme.Couch.WasReleased;
    }

    //Pause menu
    public static bool StartButton()
    {
        return Scheme.startButton.WasPressed;
    }
    #endregion

    #region Axes
    //Mouse / right stick look: x right, y up
    public static Vector2 GetMouseAxis()
    {
        return new Vector2(Scheme.cameraLR.Value, Scheme.cameraUD.Value);
    }

    //Scroll wheel: positive up
    public static float GetMouseScrollAxis()
    {
        return Scheme.mouseScroll.Value;
    }
    #endregion
}
