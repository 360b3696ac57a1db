namespace Daldevel.RemoteDesktopManager
{
    public enum ExtensionStatus
    {
        NotInstall,
        Installed,
        NotUpdated,
    }
}
