using Daldevel.RemoteDesktopManager.Business;
namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Which engine is which: the data source's, the private vault's, the global one, and the one
    /// the main window currently shows.
    /// </summary>
    public static class EngineCurrencyManager
    {
        /// <summary>
        /// The engine of the open data source.
        /// </summary>
        public static ConnectionEngine DataSourceEngine => ConnectionManager.DataSource?.Engine;

        /// <summary>
        /// The engine of the global entries.
        /// </summary>
        public static ConnectionEngine GlobalEngine => GlobalConnectionManager.DataSource?.Engine;

        /// <summary>
        /// The engine the main window shows now.
        /// </summary>
        public static ConnectionEngine CurrentUIEngine
        {
            get
            {
                if (PrivateConnectionManager.IsCurrent)
                {
                    return PrivateConnectionManager.Engine;
                }

                return GlobalConnectionManager.IsCurrent ? GlobalEngine : DataSourceEngine;
            }
        }

        /// <summary>
        /// The engine that holds the entry; the data source's when none does.
        /// </summary>
        public static ConnectionEngine FromConnection(Connection connection)
        {
            if (connection != null)
            {
                foreach (var engine in new[] { DataSourceEngine, PrivateConnectionManager.Engine, GlobalEngine })
                {
                    if (engine?.FindConnection(connection.ID) != null)
                    {
                        return engine;
                    }
                }
            }

            return DataSourceEngine;
        }
    }
}
