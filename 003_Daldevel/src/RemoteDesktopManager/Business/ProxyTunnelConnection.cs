using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ProxyTunnelConnection
    {
        public string ProxyHost { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }
        public int ProxyPort { get; set; }
        public ProxyTunnelType ProxyType { get; set; }
    }
}
