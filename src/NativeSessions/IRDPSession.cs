/*
 * Contract for an RDP session: connection settings, a shared pixel buffer with its size, and
 * settable callbacks for authentication, certificates, cursors, resizing, regions, clipboard and
 * channel data. It also covers sending input, clipboard text, channel data and monitor layout.
 */
using Daldevel.RemoteDesktopManager;

namespace Daldevel.NativeSessions
{
    public interface IRDPSession
    {
       RDPConfiguration Configuration { get; set; }
       /// <summary>
       /// Native drawing target; IMemoryBuffer's Lock guards its memory.
       /// </summary>
       IMemoryBuffer MemoryBuffer { get; }
        OnAuthentication OnAuthentication { get; set; }
        OnVerifyRDPX509Certificate OnVerifyRDPX509Certificate { get; set; }
        OnDefaultCursor OnDefaultCursor { get; set; }
        OnDisconnectionCompleted OnDisconnectionCompleted { get; set; }
        DesktopSizeChanged OnDesktopSizeChanged { get; set; }
        OnFreeCursor OnFreeCursor { get; set; }
        ErrorCodeReceived ErrorCodeReceived { get; set; }
        OnNewCursor OnNewCursor { get; set; }
        OnSetCursor OnSetCursor { get; set; }
        RegionUpdated OnRegionUpdated { get; set; }
        /// <summary>
        /// Clipboard and channel handlers are set-only, so callers can install them but cannot read
        /// them back.
        /// </summary>
        ServerClipboardChanged ServerClipboardChanged { set; }
        ChannelDataReceived OnChannelDataReceived { set; }
        int Height { get; set; }
        bool IsRunning { get; }
        int Width { get; set; }
        void Disconnect();
        void StartUpdateProcess();
        bool SendFocusInEvent(short toggleStates);
        /// <summary>
        /// Keyboard input comes in several forms: Gdk key events, scan codes with flags, virtual
        /// key codes, hardware keycodes and Unicode characters; the single-argument char form
        /// carries no up or down state.
        /// </summary>
        void SendKeyboardInput(Gdk.Key key, Gdk.ModifierType state, uint keyValue, ushort hardwareKeycode, bool down);
        void SendKeyboardInput(uint scanCode, int flags);
        void SendKeyboardInput(VirtualKeyCode vkCode, bool down);
        void SendKeyboardInput(uint hardwareKeycode, bool down);
        void SendKeyboardInput(char unicodeChar, bool down);
        void SendKeyboardInput(char unicodeChar);
        void SendMouseInput(int flags, int x, int y);
        void SendClipboard(string? text);
        void SendOnVirtualChannel(string channel, string data);
        public bool SendMonitorLayout(uint width, uint height);
        RDPConnectionResult Connect();
    }
}
