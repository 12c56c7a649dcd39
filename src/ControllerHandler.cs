/*
 * Works out which kind of input the player used most recently and reads single-frame presses from
 * the active InControl device. The shared Instance keeps the last detected mode. Each read of
 * ControlMode checks the current input and may update that mode, and ControllerEnabled reads it
 * the same way. Pause and back are static and read the device directly.
 */
using InControl;
using UnityEngine;
using ZaldeLix.Utility;

public class ControllerHandler
{
    public enum ControlType
    {
        Controller,
        Mouse,
        Keyboard,
        Touch
    }

    public static readonly ControllerHandler Instance = new ControllerHandler();

    public static bool useVirtualJoystick;

    ControlType controlMode = ControlType.Mouse;

    /// <summary>
    /// The kind of input used last, read from the current input. Without input it stays as it
    /// was, and it is Mouse before any.
    /// </summary>
    public ControlType ControlMode
    {
        get
        {
            InputDevice device = InputManager.ActiveDevice;
            // Touch is checked first, so a touch together with a held button or stick in the same
            // frame counts as Touch.
            if (Input.touchCount > 0)
            {
                controlMode = ControlType.Touch;
            }
            else if (device.AnyButton || device.LeftStickY != 0)
            {
                // Only the left stick's vertical axis is checked, so moving the stick sideways
                // alone leaves the mode unchanged.
                controlMode = ControlType.Controller;
            }
            // Checked before keys, because anyKey also counts mouse buttons.
            else if (Input.GetMouseButton(0))
            {
                controlMode = ControlType.Mouse;
            }
            else if (Input.anyKey)
            {
                controlMode = ControlType.Keyboard;
            }
            return controlMode;
        }
    }

    public bool ControllerEnabled
    {
        get { return ControlMode == ControlType.Controller; }
    }

    public float JoyVertical
    {
        get { return InputManager.ActiveDevice.LeftStickY; }
    }

    public bool Interact
    {
        get { return InputManager.ActiveDevice.Action1.WasPressed; }
    }

    public static bool GetPause()
    {
        return InputManager.ActiveDevice.Menu.WasPressed;
    }

    public static bool GetBack()
    {
        return InputManager.ActiveDevice.Back.WasPressed;
    }

    public bool ActiveDeviceIsAppleTVRemote()
    {
        return InputManager.ActiveDevice.Name.ContainsNoCase("Apple TV Remote");
    }
}
