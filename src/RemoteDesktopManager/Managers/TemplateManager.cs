using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The templates: entries kept in a data file of their own beside the data source's.
    /// </summary>
    public static class TemplateManager
    {
        private static BaseConnectionDataSource dataSource;

        /// <summary>
        /// The templates' data source, opened on first use.
        /// </summary>
        public static BaseConnectionDataSource DataSource
        {
            get { return dataSource ??= new BaseConnectionDataSource(Path.ChangeExtension(FileManager.DataSourceFileName, ".templates.rdm")); }
        }

        /// <summary>
        /// A copy, with a new id, of the template of that name; null when there is none.
        /// </summary>
        public static Connection CreateFromTemplate(string template, bool x, ConnectionType type)
        {
            var found = DataSource.Engine.Connections.FirstOrDefault(c => c.Name == template);
            return found == null ? null : ConnectionManager.ChangeConnectionsIDs(new[] { found }, null)[0];
        }
    }
}
