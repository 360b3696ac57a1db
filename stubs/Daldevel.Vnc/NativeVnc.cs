// Stand-in binding for the native VNC library: P/Invoke into libDaldevelVnc.so, built from
// stubs/native/DaldevelVnc.c over Debian's libvncclient.
using System.Runtime.InteropServices;
using Daldevel.NativeSessions;

namespace Daldevel.Vnc.Native
{
    /// <summary>
    /// The calls of the native VNC library. A context wraps one connection; pixels are drawn into the
    /// buffer given to SetDisplayBuffer, 4 bytes a pixel in B, G, R, X order.
    /// </summary>
    public static class NativeVnc
    {
        private const string Library = "libDaldevelVnc.so";

        /// <summary>Stops a connect under way.</summary>
        [DllImport(Library)]
        public static extern void Cancel(nint context);

        /// <summary>A new context for the given server and credentials.</summary>
        [DllImport(Library)]
        public static extern nint CreateContext(string host, int port, string username, string password);

        /// <summary>Called after each rectangle drawn into the buffer.</summary>
        [DllImport(Library)]
        public static extern void SetOnRegionUpdated(nint context, RegionUpdatedCallback callback);

        /// <summary>Limits the security types offered to the one given, unless Default.</summary>
        [DllImport(Library)]
        public static extern void SetAuthenticationType(nint context, VncAuthenticationType type);

        /// <summary>Puts the given encoding first in the list sent to the server.</summary>
        [DllImport(Library)]
        public static extern void SetPreferredEncoding(nint context, Encoding encoding);

        /// <summary>Connects through this repeater ("host" or "host:port").</summary>
        [DllImport(Library)]
        public static extern void SetProxyHostname(nint context, string hostname);

        /// <summary>Plain VNC or ARD.</summary>
        [DllImport(Library)]
        public static extern void SetConnectionMode(nint context, VncConnectionMode mode);

        /// <summary>ARD quality (kept only).</summary>
        [DllImport(Library)]
        public static extern void SetQualityMode(nint context, ARDQuality quality);

        /// <summary>ARD: called with the display info; returns the chosen display id.</summary>
        [DllImport(Library)]
        public static extern void SetOnDisplayInfo(nint context, DisplayInfo2Callback callback);

        /// <summary>ARD: called with the server's clipboard text.</summary>
        [DllImport(Library)]
        public static extern void SetOnServerClipboard(nint context, ServerClipboardCallback callback);

        /// <summary>ARD session select request type (kept only).</summary>
        [DllImport(Library)]
        public static extern void SetSessionSelectRequestType(nint context, uint type);

        /// <summary>VNC: called when the server's size changes.</summary>
        [DllImport(Library)]
        public static extern void SetOnVncDisplayChange(nint context, DisplayChangeCallback callback);

        /// <summary>VNC: called with the server's cut text.</summary>
        [DllImport(Library)]
        public static extern void SetOnServerCutText(nint context, ServerClipboardCallback callback);

        /// <summary>Certificate check (kept; the native library checks certificates itself).</summary>
        [DllImport(Library)]
        public static extern void SetOnVerifyCertificate(nint context, VerifyCertificateCallback callback);

        /// <summary>Connects and asks for the whole screen: 0, or -1 on failure.</summary>
        [DllImport(Library)]
        public static extern int Connect(nint context);

        /// <summary>Closes the connection and frees what it holds.</summary>
        [DllImport(Library)]
        public static extern void Disconnect(nint context);

        /// <summary>The server's width in pixels.</summary>
        [DllImport(Library)]
        public static extern uint GetServerWidth(nint context);

        /// <summary>The server's height in pixels.</summary>
        [DllImport(Library)]
        public static extern uint GetServerHeight(nint context);

        /// <summary>Asks the server for the whole screen, or only its changes.</summary>
        [DllImport(Library)]
        public static extern void RequestFramebufferUpdate(nint context, bool incremental);

        /// <summary>Sets the server's cut text.</summary>
        [DllImport(Library)]
        public static extern void SendClipboard(nint context, string text, int length);

        /// <summary>Presses or releases a key by its X11 keysym.</summary>
        [DllImport(Library)]
        public static extern void SendKeyboardInput(nint context, uint keycode, uint keysym, bool down);

        /// <summary>Moves the pointer with the given button mask.</summary>
        [DllImport(Library)]
        public static extern void SendMouseInput(nint context, byte mask, ushort x, ushort y);

        /// <summary>ARD session visibility (kept only).</summary>
        [DllImport(Library)]
        public static extern void SetSessionVisibility(nint context, bool visible, string message);

        /// <summary>The buffer the next updates are drawn into.</summary>
        [DllImport(Library)]
        public static extern void SetDisplayBuffer(nint context, nint buffer);

        /// <summary>Waits a short while for a server message.</summary>
        [DllImport(Library)]
        public static extern void WaitForSingleObject(nint context);

        /// <summary>Handles the message waited for: 0, or a negative value once the connection has ended.</summary>
        [DllImport(Library)]
        public static extern int CheckEventHandles(nint context);

        /// <summary>The server's size changed.</summary>
        public delegate void DisplayChangeCallback(nint context, nint updateRect);

        /// <summary>ARD display info; returns the chosen display id.</summary>
        public delegate uint DisplayInfo2Callback(nint context, nint updateRect, nint displayInfo2);

        /// <summary>A rectangle of the buffer was drawn.</summary>
        public delegate void RegionUpdatedCallback(nint context, int x, int y, int width, int height);

        /// <summary>The server's clipboard text and its length.</summary>
        public delegate void ServerClipboardCallback(nint context, nint text, int length);

        /// <summary>Certificate data to check.</summary>
        public delegate int VerifyCertificateCallback(nint context, nint data, int size);
    }
}
