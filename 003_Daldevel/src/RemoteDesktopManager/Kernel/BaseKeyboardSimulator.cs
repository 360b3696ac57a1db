using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public abstract class BaseKeyboardSimulator
    {
        public void SimulateTextEntry(string text)
        {
            throw new NotImplementedException();
        }
        public void ModifiedKeyStroke(VirtualKeyCode[] modifiers, VirtualKeyCode key)
        {
            throw new NotImplementedException();
        }
        public void KeyPress(VirtualKeyCode key)
        {
            throw new NotImplementedException();
        }
    }
}
