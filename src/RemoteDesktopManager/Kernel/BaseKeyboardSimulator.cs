namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Types text and keys into the focused window.
    /// </summary>
    public abstract class BaseKeyboardSimulator
    {
        /// <summary>
        /// Types the text.
        /// </summary>
        public abstract void SimulateTextEntry(string text);

        /// <summary>
        /// Presses the key with the modifiers held down.
        /// </summary>
        public abstract void ModifiedKeyStroke(VirtualKeyCode[] modifiers, VirtualKeyCode key);

        /// <summary>
        /// Presses and releases the key.
        /// </summary>
        public abstract void KeyPress(VirtualKeyCode key);
    }
}
