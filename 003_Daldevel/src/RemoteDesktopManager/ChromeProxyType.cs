namespace Daldevel.RemoteDesktopManager
{
    public enum ChromeProxyType
    {
        HttpProxy,
        HttpsProxy,
        Socks4Proxy,
        Socks5Proxy,
        ManualConfigureProxy,
    }
}
