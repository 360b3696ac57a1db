using System.Security;
using Daldevel.Vnc;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// What a VNC or ARD session connects to and how: server, credentials, encoding, ARD options,
    /// input and clipboard rules. Each left modifier is sent as itself until a replacement is set.
    /// </summary>
    public class VNCConfiguration
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public SecureString Password { get; set; }
        public VncAuthenticationType AuthenticationType { get; set; }
        public Encoding Encoding { get; set; }
        public string ProxyHostName { get; set; }
        public bool IsAppleRemoteDesktop { get; set; }
        public ARDQuality Quality { get; set; }
        public SessionSelectRequestType SessionSelectRequestType { get; set; }
        public bool ViewOnly { get; set; }
        public uint AltKeyReplacement { get; set; } = RDPKeys.XK_Alt_L;
        public uint CtrlKeyReplacement { get; set; } = RDPKeys.XK_Control_L;
        public uint ShiftKeyReplacement { get; set; } = RDPKeys.XK_Shift_L;
        public uint WindowsKeyReplacement { get; set; } = RDPKeys.XK_Super_L;
        public bool DisableClipboard { get; set; }
    }
}
