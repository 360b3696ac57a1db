namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Facts about the open data source.
    /// </summary>
    public static class DataSourceManager
    {
        /// <summary>
        /// The id of the open data source.
        /// </summary>
        public static string DBID => ConnectionManager.DataSource?.ID;
    }
}
