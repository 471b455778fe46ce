/*
 * Defines the player's gameplay controls as an InControl action set. Each named button action gets
 * one keyboard or mouse binding and one gamepad binding, except the start action, which gets two
 * gamepad ones. Pairs of opposing actions are combined into one-axis actions for movement, camera
 * look and scrolling. Callers create one instance and read either the single actions or the
 * combined axes, so keyboard, mouse and gamepad input arrive through the same members.
 */
using System;
using InControl;
using UnityEngine;

public class InputScheme : PlayerActionSet
{
    public PlayerAction forward;
    public PlayerAction backward;
    public PlayerAction left;
    public PlayerAction right;
    public PlayerAction cameraUp;
    public PlayerAction cameraDown;
    public PlayerAction cameraLeft;
    public PlayerAction cameraRight;
    public PlayerAction Fire2;
    public PlayerAction Fire1;
    public PlayerAction Couch;
    public PlayerAction RecordingButton;
    public PlayerAction PhoneMemoryButton;
    public PlayerAction GalleryButton;
    public PlayerAction FlashLightButton;
    public PlayerAction MouseScrollUp;
    public PlayerAction MouseScrollDown;
    public PlayerAction startButton;

    /// <summary>
    /// Each axis reads from -1 to 1 based on its pair of actions.
    /// </summary>
    public PlayerOneAxisAction moveFB;
    public PlayerOneAxisAction moveLR;
    public PlayerOneAxisAction cameraUD;
    public PlayerOneAxisAction cameraLR;
    public PlayerOneAxisAction mouseScroll;
    
    /// <summary>
    /// Every action is created before CreateOneAxisPlayerAction pairs them, so the axes below can
    /// refer to existing actions.
    /// </summary>
    public InputScheme()
    {
        //button assignment
        forward = CreatePlayerAction("Move Forward");
        backward = CreatePlayerAction("Move Backward");
        left = CreatePlayerAction("Move Left");
        right = CreatePlayerAction("Move Right");
        cameraUp = CreatePlayerAction("Camera Up");
        cameraDown = CreatePlayerAction("Camera Down");
        cameraLeft = CreatePlayerAction("Camera Left");
        cameraRight = CreatePlayerAction("Camera Right");

        Fire2 = CreatePlayerAction("Fire 2 trigger");
        Fire1 = CreatePlayerAction("Fire 1 trigger");
        Couch = CreatePlayerAction("Couch Button");

        RecordingButton = CreatePlayerAction("Record Button");
        PhoneMemoryButton = CreatePlayerAction("Phone Memory Button");
        GalleryButton = CreatePlayerAction("Gallery Button");
        FlashLightButton = CreatePlayerAction("Flash Light Button");

        MouseScrollUp = CreatePlayerAction("Mouse Scroll Up");
        MouseScrollDown = CreatePlayerAction("Mouse Scroll Down");

        startButton = CreatePlayerAction("Start Button");

        // The first argument is the negative side. moveFB is +1 with W or the stick pushed up, and
        // -1 with S or the stick pushed down.
        moveFB = CreateOneAxisPlayerAction(backward, forward);
        moveLR = CreateOneAxisPlayerAction(left, right);
        cameraUD = CreateOneAxisPlayerAction(cameraDown, cameraUp);
        cameraLR = CreateOneAxisPlayerAction(cameraLeft, cameraRight);
        mouseScroll = CreateOneAxisPlayerAction(MouseScrollDown, MouseScrollUp);


        //default bindings
        forward.AddDefaultBinding(Key.W);
        forward.AddDefaultBinding(InputControlType.LeftStickUp);

        backward.AddDefaultBinding(Key.S);
        backward.AddDefaultBinding(InputControlType.LeftStickDown);

        left.AddDefaultBinding(Key.A);
        left.AddDefaultBinding(InputControlType.LeftStickLeft);

        right.AddDefaultBinding(Key.D);
        right.AddDefaultBinding(InputControlType.LeftStickRight);

        // Mouse motion feeds the camera axes through one mouse control per direction, alongside
        // the right stick.
        cameraUp.AddDefaultBinding(Mouse.PositiveY);
        cameraUp.AddDefaultBinding(InputControlType.RightStickUp);

        cameraDown.AddDefaultBinding(Mouse.NegativeY);
        cameraDown.AddDefaultBinding(InputControlType.RightStickDown);

        cameraLeft.AddDefaultBinding(Mouse.NegativeX);
        cameraLeft.AddDefaultBinding(InputControlType.RightStickLeft);

        cameraRight.AddDefaultBinding(Mouse.PositiveX);
        cameraRight.AddDefaultBinding(InputControlType.RightStickRight);

        // Fire2 sits on the right mouse button and the right trigger, and Fire1 on the left button
        // and the left trigger.
        Fire2.AddDefaultBinding(Mouse.RightButton);
        Fire2.AddDefaultBinding(InputControlType.RightTrigger);

        Fire1.AddDefaultBinding(Mouse.LeftButton);
        Fire1.AddDefaultBinding(InputControlType.LeftTrigger);

        Couch.AddDefaultBinding(Key.LeftControl);
        Couch.AddDefaultBinding(InputControlType.LeftBumper);

        // The number keys 1 to 4 pair with the D-pad for the phone functions: 1 and up for the
        // flashlight, 2 and right for recording, 3 and left for phone memory, 4 and down for the
        // gallery.
        RecordingButton.AddDefaultBinding(Key.Key2);
        RecordingButton.AddDefaultBinding(InputControlType.DPadRight);

        PhoneMemoryButton.AddDefaultBinding(Key.Key3);
        PhoneMemoryButton.AddDefaultBinding(InputControlType.DPadLeft);

        GalleryButton.AddDefaultBinding(Key.Key4);
        GalleryButton.AddDefaultBinding(InputControlType.DPadDown);

        FlashLightButton.AddDefaultBinding(Key.Key1);
        FlashLightButton.AddDefaultBinding(InputControlType.DPadUp);

        // The scroll wheel directions drive mouseScroll. On a gamepad, the Action3 and Action1
        // buttons step it up and down.
        MouseScrollUp.AddDefaultBinding(Mouse.PositiveScrollWheel);
        MouseScrollUp.AddDefaultBinding(InputControlType.Action3);

        MouseScrollDown.AddDefaultBinding(Mouse.NegativeScrollWheel);
        MouseScrollDown.AddDefaultBinding(InputControlType.Action1);

        // Escape, or Start or Options on a gamepad, triggers startButton.
        startButton.AddDefaultBinding(Key.Escape);
        startButton.AddDefaultBinding(InputControlType.Start);
        startButton.AddDefaultBinding(InputControlType.Options);
    }
}
