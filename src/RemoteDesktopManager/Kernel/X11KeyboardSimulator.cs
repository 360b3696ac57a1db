using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The keyboard simulator of an X display, through xdotool.
    /// </summary>
    public class X11KeyboardSimulator : BaseKeyboardSimulator
    {
        /// <summary>
        /// Types the text.
        /// </summary>
        public override void SimulateTextEntry(string text)
        {
            WindowManager.SendText(text);
        }

        /// <summary>
        /// Presses the key with the modifiers held down.
        /// </summary>
        public override void ModifiedKeyStroke(VirtualKeyCode[] modifiers, VirtualKeyCode key)
        {
            WindowManager.SendKey(modifiers.Append(key).ToArray(), 0);
        }

        /// <summary>
        /// Presses and releases the key.
        /// </summary>
        public override void KeyPress(VirtualKeyCode key)
        {
            WindowManager.SendKey(new[] { key }, 0);
        }
    }
}
