using Daldevel.NativeSessions;
using Daldevel.Vnc;

namespace Daldevel.Vnc.Native
{
    public static class NativeVnc
    {
        public static void Cancel(nint context)
        {
            throw new NotImplementedException();
        }
        public static nint CreateContext(string host, int port, string username, string password)
        {
            throw new NotImplementedException();
        }
        public static void SetOnRegionUpdated(nint context, NativeVnc.RegionUpdatedCallback callback)
        {
            throw new NotImplementedException();
        }
        public static void SetAuthenticationType(nint context, VncAuthenticationType type)
        {
            throw new NotImplementedException();
        }
        public static void SetPreferredEncoding(nint context, Encoding encoding)
        {
            throw new NotImplementedException();
        }
        public static void SetProxyHostname(nint context, string hostname)
        {
            throw new NotImplementedException();
        }
        public static void SetConnectionMode(nint context, VncConnectionMode mode)
        {
            throw new NotImplementedException();
        }
        public static void SetQualityMode(nint context, ARDQuality quality)
        {
            throw new NotImplementedException();
        }
        public static void SetOnDisplayInfo(nint context, NativeVnc.DisplayInfo2Callback callback)
        {
            throw new NotImplementedException();
        }
        public static void SetOnServerClipboard(nint context, NativeVnc.ServerClipboardCallback callback)
        {
            throw new NotImplementedException();
        }
        public static void SetSessionSelectRequestType(nint context, uint type)
        {
            throw new NotImplementedException();
        }
        public static void SetOnVncDisplayChange(nint context, NativeVnc.DisplayChangeCallback callback)
        {
            throw new NotImplementedException();
        }
        public static void SetOnServerCutText(nint context, NativeVnc.ServerClipboardCallback callback)
        {
            throw new NotImplementedException();
        }
        public static void SetOnVerifyCertificate(nint context, NativeVnc.VerifyCertificateCallback callback)
        {
            throw new NotImplementedException();
        }
        public static int Connect(nint context)
        {
            throw new NotImplementedException();
        }
        public static void Disconnect(nint context)
        {
            throw new NotImplementedException();
        }
        public static uint GetServerWidth(nint context)
        {
            throw new NotImplementedException();
        }
        public static uint GetServerHeight(nint context)
        {
            throw new NotImplementedException();
        }
        public static void RequestFramebufferUpdate(nint context, bool incremental)
        {
            throw new NotImplementedException();
        }
        public static void SendClipboard(nint context, string text, int length)
        {
            throw new NotImplementedException();
        }
        public static void SendKeyboardInput(nint context, uint keycode, uint keysym, bool down)
        {
            throw new NotImplementedException();
        }
        public static void SendMouseInput(nint context, byte mask, ushort x, ushort y)
        {
            throw new NotImplementedException();
        }
        public static void SetSessionVisibility(nint context, bool visible, string message)
        {
            throw new NotImplementedException();
        }
        public static void SetDisplayBuffer(nint context, nint buffer)
        {
            throw new NotImplementedException();
        }
        public static void WaitForSingleObject(nint context)
        {
            throw new NotImplementedException();
        }
        public static int CheckEventHandles(nint context)
        {
            throw new NotImplementedException();
        }
        public delegate void DisplayChangeCallback(nint context, nint updateRect);
        public delegate uint DisplayInfo2Callback(nint context, nint updateRect, nint displayInfo2);
        public delegate void RegionUpdatedCallback(nint context, int x, int y, int width, int height);
        public delegate void ServerClipboardCallback(nint context, nint text, int length);
        public delegate int VerifyCertificateCallback(nint context, nint data, int size);
    }
}
