using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The user's private vault: its own data file beside the data source's.
    /// </summary>
    public static class PrivateConnectionManager
    {
        /// <summary>
        /// The private vault's data source, opened by the start.
        /// </summary>
        public static BaseConnectionDataSource DataSource { get; set; }

        /// <summary>
        /// True while the main window shows the private vault.
        /// </summary>
        public static bool IsCurrent { get; set; }

        public static ConnectionEngine Engine => DataSource?.Engine;
    }
}
