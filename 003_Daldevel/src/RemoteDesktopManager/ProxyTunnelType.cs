namespace Daldevel.RemoteDesktopManager
{
    public enum ProxyTunnelType
    {
        HTTP,
        HTTPS,
        SOCKS4,
        SOCKS5,
    }
}
