namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kind of proxy a proxy tunnel offers.
    /// </summary>
    public enum ProxyTunnelType
    {
        HTTP,
        HTTPS,
        SOCKS4,
        SOCKS5,
    }
}
