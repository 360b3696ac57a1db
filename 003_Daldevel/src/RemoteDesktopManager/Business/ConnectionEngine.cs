using System.Collections;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The entries of one data source, held in memory.
    /// </summary>
    public class ConnectionEngine
    {
        private readonly List<Connection> connections = new List<Connection>();

        /// <summary>
        /// A copy of the entries, in their order.
        /// </summary>
        public Connection[] Connections
        {
            get
            {
                lock (connections)
                {
                    return connections.ToArray();
                }
            }
            set
            {
                lock (connections)
                {
                    connections.Clear();
                    connections.AddRange(value ?? Array.Empty<Connection>());
                }
            }
        }

        /// <summary>
        /// Adds the entry, or replaces the entry of the same id.
        /// </summary>
        public void AddOrUpdate(Connection connection)
        {
            lock (connections)
            {
                var index = connections.FindIndex(c => c.ID == connection.ID);
                if (index < 0)
                {
                    connections.Add(connection);
                }
                else
                {
                    connections[index] = connection;
                }
            }
        }

        /// <summary>
        /// Removes the entry of the connection's id; false when there is none.
        /// </summary>
        public bool Remove(Connection connection)
        {
            lock (connections)
            {
                return connections.RemoveAll(c => c.ID == connection.ID) > 0;
            }
        }

        /// <summary>
        /// The entry of that id, or null.
        /// </summary>
        public Connection FindConnection(Guid id)
        {
            return Connections.FirstOrDefault(c => c.ID == id);
        }

        /// <summary>
        /// The entry whose id reads as the given string, or null.
        /// </summary>
        public Connection FindConnection(string id)
        {
            return Guid.TryParse(id, out var guid) ? FindConnection(guid) : null;
        }

        public void SplitGroup(string group, Hashtable a, Hashtable b, List<Connection> list)
        {
            throw new NotImplementedException();
        }

        public Connection[] FindConnectionsInGroup(string group, bool excludeGroup, string filter = "")
        {
            throw new NotImplementedException();
        }

        public Connection FindConnectionGroup(string group, bool x)
        {
            throw new NotImplementedException();
        }

        public Connection[] FindSubConnections(Connection connection)
        {
            throw new NotImplementedException();
        }
    }
}
