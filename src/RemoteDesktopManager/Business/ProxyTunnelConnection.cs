namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The proxy tunnel that a VPN entry opens.
    /// </summary>
    public class ProxyTunnelConnection
    {
        /// <summary>
        /// The proxy host.
        /// </summary>
        public string ProxyHost { get; set; }

        /// <summary>
        /// The proxy password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The proxy user name.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The proxy port.
        /// </summary>
        public int ProxyPort { get; set; }

        /// <summary>
        /// The kind of proxy.
        /// </summary>
        public ProxyTunnelType ProxyType { get; set; }
    }
}
