namespace Daldevel.RemoteDesktopManager
{
    public enum WebBrowserApplication
    {
        None,
        GoogleChrome,
        Chrome,
        InternetExplorer,
        Firefox,
        Safari,
        Opera,
        Edge,
    }
}
