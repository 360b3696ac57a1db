using Daldevel.RemoteDesktopManager;

namespace Daldevel.NativeSessions
{
    public class RDPSession
    {
        public bool IPCContainer { get; set; }
        public string IPCContainderID { get; set; }
        public OnAuthentication OnAuthentication { get; set; }
        public OnVerifyRDPX509Certificate OnVerifyRDPX509Certificate { get; set; }
        public OnDisconnectionCompleted OnDisconnectionCompleted { get; set; }
        public RegionUpdated OnRegionUpdated { get; set; }
        public DesktopSizeChanged OnDesktopSizeChanged { get; set; }
        public ServerClipboardChanged ServerClipboardChanged { get; set; }
        public ErrorCodeReceived ErrorCodeReceived { get; set; }
        public ChannelDataReceived OnChannelDataReceived { get; set; }
        public OnNewCursor OnNewCursor { get; set; }
        public OnFreeCursor OnFreeCursor { get; set; }
        public OnSetCursor OnSetCursor { get; set; }
        public OnDefaultCursor OnDefaultCursor { get; set; }
        public RDPConfiguration Configuration { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public bool IsRunning { get; set; }
        public RDPConnectionResult Connect()
        {
            throw new NotImplementedException();
        }
        public void Disconnect()
        {
            throw new NotImplementedException();
        }
        public void SendClipboard(string text)
        {
            throw new NotImplementedException();
        }
        public bool SendFocusInEvent(short toggleStates)
        {
            throw new NotImplementedException();
        }
        public void SendKeyboardInput(Gdk.Key key, Gdk.ModifierType state, uint keyValue, ushort hardwareKeycode, bool down)
        {
            throw new NotImplementedException();
        }
        public void SendKeyboardInput(uint scanCode, int flags)
        {
            throw new NotImplementedException();
        }
        public void SendKeyboardInput(uint hardwareKeycode, bool down)
        {
            throw new NotImplementedException();
        }
        public void SendKeyboardInput(char unicodeChar, bool down)
        {
            throw new NotImplementedException();
        }
        public void SendKeyboardInput(VirtualKeyCode vkCode, bool down)
        {
            throw new NotImplementedException();
        }
        public void SendMouseInput(int flags, int x, int y)
        {
            throw new NotImplementedException();
        }
        public bool SendMonitorLayout(uint width, uint height)
        {
            throw new NotImplementedException();
        }
        public void SendOnVirtualChannel(string channel, string data)
        {
            throw new NotImplementedException();
        }
        public void StartUpdateProcess()
        {
            throw new NotImplementedException();
        }
        public RDPSession()
        {
        }
    }
}
