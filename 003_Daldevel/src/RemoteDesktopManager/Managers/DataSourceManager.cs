namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataSourceManager
    {
        public static string DBID { get; set; }
    }
}
