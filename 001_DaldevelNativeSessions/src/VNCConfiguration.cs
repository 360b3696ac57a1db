using System.Security;
using Daldevel.Vnc;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// What a VNC or ARD session connects to and how: server, credentials, encoding, ARD options,
    /// input and clipboard rules.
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
        public uint AltKeyReplacement { get; set; }
        public uint CtrlKeyReplacement { get; set; }
        public uint ShiftKeyReplacement { get; set; }
        public uint WindowsKeyReplacement { get; set; }
        public bool DisableClipboard { get; set; }
    }
}
