using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The global entries: their own data file beside the data source's.
    /// </summary>
    public static class GlobalConnectionManager
    {
        /// <summary>
        /// The global entries' data source, opened by the start.
        /// </summary>
        public static BaseConnectionDataSource DataSource { get; set; }

        /// <summary>
        /// True while the main window shows the global entries.
        /// </summary>
        public static bool IsCurrent { get; set; }
    }
}
