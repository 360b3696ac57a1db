/*
 * Contract for a VNC or ARD session: settings, size, a shared pixel buffer, set-only handlers, and
 * connect, update, input and clipboard operations.
 */
namespace Daldevel.NativeSessions
{
    public interface IVNCSession
    {
        VNCConfiguration Configuration { get; set; }
        DesktopSizeChanged DesktopSizeChanged { set; }
        int Height { get; }
        bool IsRunning { get; }
        IMemoryBuffer MemoryBuffer { get; }
        RegionUpdated RegionUpdated { set; }
        ServerClipboardChanged ServerClipboardChanged { set; }
        VerifyCertificate VerifyCertificate { set; }
        int Width { get; }
        void Cancel();
        /// <summary>
        /// VNCSession returns 0 on success and -1 when the native connect fails.
        /// </summary>
        int Connect();
        void Disconnect();
        void StartUpdateProcess();
        void SendClipboard(string text);
        void SendKeyboardInput(uint keycode, bool down);
        void SendSpecialCommandKeyboardInput((uint keysym, bool down)[] commandList);
        void SendMouseInput(int flags, int x, int y);
        void SetSessionVisibility(bool visible, string message);
    }
}
