namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SystemManager
    {
        public static string AssemblyVersion { get; set; }
    }
}
