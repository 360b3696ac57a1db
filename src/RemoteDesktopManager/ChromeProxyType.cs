namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The proxy a Chromium-based browser uses for a web entry.
    /// </summary>
    public enum ChromeProxyType
    {
        HttpProxy,
        HttpsProxy,
        Socks4Proxy,
        Socks5Proxy,
        ManualConfigureProxy,
    }
}
