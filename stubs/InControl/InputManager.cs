// Plain stand-in for the InControl input library: the active device's state, which the host sets. Not InControl's code.
namespace InControl
{
    public static class InputManager
    {
        public static InputDevice ActiveDevice = new InputDevice();
    }

    public class InputDevice
    {
        public string Name = "";
        public bool AnyButton;
        public float LeftStickY;
        public InputControl Action1 = new InputControl();
        public InputControl Menu = new InputControl();
        public InputControl Back = new InputControl();
    }

    public class InputControl
    {
        /// <summary>
        /// Pressed this frame.
        /// </summary>
        public bool WasPressed;
    }
}
