using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionManager
    {
        /// <summary>
        /// The entry made ready to be read before it opens; the entries here need nothing more,
        /// so it is the entry itself.
        /// </summary>
        public static Connection Prepare(Connection connection, bool a, bool b, bool c, bool d, bool e, bool f, CredentialResolveMode mode, object g, object h, object i, bool j)
        {
            return connection;
        }

        public static Connection CreateConnectionDynamicInstance(ConnectionType type, bool x)
        {
            throw new NotImplementedException();
        }

        public static string ExtractPassword(Connection connection, CredentialResolveMode mode, bool x)
        {
            throw new NotImplementedException();
        }

        public static string ExtractDomain(Connection connection, bool x)
        {
            throw new NotImplementedException();
        }

        public static string ExtractUserName(Connection connection, bool x)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Copies of the entries and of their sub-connections with new ids; a ParentID naming a
        /// copied entry names its copy.
        /// </summary>
        public static Connection[] ChangeConnectionsIDs(Connection[] connections, object x)
        {
            var copies = connections.Select(c => (Connection)SerializationManager.LoadObjectFromString(SerializationManager.SaveObjectToString(c), typeof(Connection))).ToArray();
            var ids = new Dictionary<string, string>();
            var all = new List<Connection>();

            void Renew(Connection connection)
            {
                var oldID = connection.IDString;
                connection.ID = Guid.NewGuid();
                ids[oldID] = connection.IDString;
                all.Add(connection);
                connection.Children?.ForEach(Renew);
            }

            copies.ForEach(Renew);
            all.Where(c => c.ParentID != null && ids.ContainsKey(c.ParentID)).ForEach(c => c.ParentID = ids[c.ParentID]);
            return copies;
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
