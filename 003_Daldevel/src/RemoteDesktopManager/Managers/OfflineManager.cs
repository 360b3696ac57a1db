namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OfflineManager
    {
        public static bool IsOffline { get; set; }
    }
}
