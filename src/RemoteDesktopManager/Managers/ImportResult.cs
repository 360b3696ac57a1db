using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What an import added to the data source.
    /// </summary>
    public class ImportResult
    {
        /// <summary>
        /// The entries added.
        /// </summary>
        public Connection[] Added { get; set; }
    }
}
