namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The state of a browser extension.
    /// </summary>
    public enum ExtensionStatus
    {
        NotInstall,
        Installed,
        NotUpdated,
    }
}
