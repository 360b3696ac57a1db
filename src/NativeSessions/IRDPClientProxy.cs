/*
 * Lists what the main application can ask of an RDP session running in another process. It can set
 * the configuration and the size, and connect or disconnect. It can push keyboard, mouse,
 * clipboard, focus, monitor-layout and virtual-channel input, and it can start updates. IsRunning
 * can only be read.
 */
using Daldevel.RemoteDesktopManager;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// The session that FreeRDPSandboxed runs, as the main application calls it over the RPC.
    /// </summary>
    public interface IRDPClientProxy
    {
        RDPConfiguration Configuration { get; set; }
        int Height { get; set; }
        bool IsRunning { get; }
        int Width { get; set; }
        RDPConnectionResult Connect();
        void Disconnect();
        void SendClipboard(string text);
        bool SendFocusInEvent(short toggleStates);
        void SendKeyboardInput(Gdk.Key key, Gdk.ModifierType state, uint keyValue, ushort hardwareKeycode, bool down);
        /// <summary>
        /// The overloads differ only in how the key is given: a scan code with flags, a hardware
        /// keycode, a character or a VirtualKeyCode, the last three with a down flag.
        /// </summary>
        void SendKeyboardInput(uint scanCode, int flags);
        void SendKeyboardInput(uint hardwareKeycode, bool down);
        void SendKeyboardInput(char unicodeChar, bool down);
        void SendKeyboardInput(VirtualKeyCode vkCode, bool down);
        void SendMouseInput(int flags, int x, int y);
        bool SendMonitorLayout(uint width, uint height);
        void SendOnVirtualChannel(string channel, string data);
        void StartUpdateProcess();
    }
}
