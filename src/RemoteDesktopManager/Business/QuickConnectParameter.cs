using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the quick connect is asked to open: a type (RDP, ARD, VNC, WEB, SSH) or a template's
    /// name, the typed host, and what the new entry takes besides.
    /// </summary>
    public class QuickConnectParameter
    {
        public OpenConnectionMode ConnectionMode { get; set; }
        public string QuickConnectType { get; set; }
        public string HostName { get; set; }
        public Connection Connection { get; set; }
        public string CredentialID { get; set; }
        public string DynamicCredentialID { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public SecureString Password { get; set; }
        public string RDGateway { get; set; }
        public int Port { get; set; }
        public string TabTitle { get; set; }
    }
}
