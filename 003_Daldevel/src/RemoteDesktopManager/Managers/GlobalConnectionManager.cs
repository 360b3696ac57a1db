namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class GlobalConnectionManager
    {
        public static bool IsCurrent { get; set; }
    }
}
