namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class FileManager
    {
        public static string CurrentOptionLayoutFileName { get; set; }
        public static string ApplicationDirectory { get; set; }
    }
}
