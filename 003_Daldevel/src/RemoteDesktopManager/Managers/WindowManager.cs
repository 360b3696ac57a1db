using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class WindowManager
    {
        public static void FocusWindow(int handle)
        {
            throw new NotImplementedException();
        }
        public static int[] FindWindowsByTitle(string title)
        {
            throw new NotImplementedException();
        }
        public static void SendFocusPreviousWindow()
        {
            throw new NotImplementedException();
        }
        public static void SendText(string text)
        {
            throw new NotImplementedException();
        }
        public static void SendKey(VirtualKeyCode[] keys, int delay)
        {
            throw new NotImplementedException();
        }
        public static bool IsSupported()
        {
            throw new NotImplementedException();
        }
    }
}
