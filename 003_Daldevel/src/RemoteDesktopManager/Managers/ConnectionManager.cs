using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionManager
    {
        public static Connection Prepare(Connection connection, bool a, bool b, bool c, bool d, bool e, bool f, CredentialResolveMode mode, object g, object h, object i, bool j)
        {
            throw new NotImplementedException();
        }

        public static Connection CreateConnectionDynamicInstance(ConnectionType type, bool x)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The password of the entry's resolved credentials, or of the entry itself when its
        /// credential entry can't be found.
        /// </summary>
        public static string ExtractPassword(Connection connection, CredentialResolveMode mode, bool x)
        {
            return ExtractCredentials(connection)?.Password;
        }

        /// <summary>
        /// The domain of the entry's resolved credentials, or of the entry itself.
        /// </summary>
        public static string ExtractDomain(Connection connection, bool x)
        {
            return ExtractCredentials(connection)?.Domain;
        }

        /// <summary>
        /// The user name of the entry's resolved credentials, or of the entry itself.
        /// </summary>
        public static string ExtractUserName(Connection connection, bool x)
        {
            return ExtractCredentials(connection)?.UserName;
        }

        private static CredentialInfo ExtractCredentials(Connection connection)
        {
            return connection == null ? null : CredentialTypeManager.GetCredentialResolved(connection, connection.CredentialConnectionID) ?? CredentialTypeManager.GetCredentialResolved(connection, null);
        }

        public static Connection[] ChangeConnectionsIDs(Connection[] connections, object x)
        {
            throw new NotImplementedException();
        }

        public static Connection CreateVirtualGroupConnection(string group)
        {
            throw new NotImplementedException();
        }

        public static Connection CreateGroupConnection(string group)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The open data source, set by the start.
        /// </summary>
        public static BaseConnectionDataSource DataSource { get; set; }

        /// <summary>
        /// Adds the entry to the data source, or replaces the entry of the same id, and writes the
        /// data file (once at the end of a batch).
        /// </summary>
        public static void SaveConnection(BaseConnectionDataSource ds, Connection connection, object x, bool a, bool b)
        {
            ds.Engine.AddOrUpdate(connection);
            ds.Save();
        }

        public static string FormatCopyName(string name, ConnectionType type, string group, ConnectionEngine engine)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Removes the entry from the data source and writes the data file.
        /// </summary>
        public static void DeleteConnection(BaseConnectionDataSource ds, Connection connection)
        {
            if (ds.Engine.Remove(connection))
            {
                ds.Save();
            }
        }

        public static void OpenConnection(Connection connection, OpenConnectionMode mode)
        {
            throw new NotImplementedException();
        }
    }
}
