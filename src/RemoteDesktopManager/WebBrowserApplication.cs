namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The browser that opens a web entry; None means the default one.
    /// </summary>
    public enum WebBrowserApplication
    {
        None,
        GoogleChrome,
        Chrome = GoogleChrome,
        InternetExplorer,
        Firefox,
        Safari,
        Opera,
        Edge,
    }
}
