using System.Collections;
using Daldevel.RemoteDesktopManager.Managers;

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

        /// <summary>
        /// Adds to the list the folder entry, or a virtual one, of each level of the path that is
        /// not in seen yet; seen takes each level, folders each folder added.
        /// </summary>
        public void SplitGroup(string group, Hashtable seen, Hashtable folders, List<Connection> list)
        {
            foreach (string path in Connection.SplitGroup(group))
            {
                if (seen.ContainsKey(path))
                {
                    continue;
                }
                seen.Add(path, path);
                if (folders.ContainsKey(path))
                {
                    continue;
                }
                Connection folder = FindConnectionGroup(path, true) ?? ConnectionManager.CreateVirtualGroupConnection(path);
                folders.Add(path, folder.GroupMain);
                list.Add(folder);
            }
        }

        /// <summary>
        /// The entries in the folder or below it (all for an empty folder), without folder entries
        /// when excludeGroup, and only those whose name holds the filter when one is given.
        /// Sub-connections are left out: they are reached through their parent.
        /// </summary>
        public Connection[] FindConnectionsInGroup(string group, bool excludeGroup, string filter = "")
        {
            group = (group ?? string.Empty).TrimEnd('\\');
            return Connections.Where(c => !c.IsSubConnection && (group.Length == 0 || c.Groups.Any(g => g == group || g.StartsWith(group + "\\", StringComparison.Ordinal)))
                                          && !(excludeGroup && c.ConnectionType == ConnectionType.Group)
                                          && (string.IsNullOrEmpty(filter) || (c.Name ?? string.Empty).Contains(filter, StringComparison.OrdinalIgnoreCase)))
                              .ToArray();
        }

        /// <summary>
        /// The folder entry of the path (a trailing backslash aside), or null.
        /// </summary>
        public Connection FindConnectionGroup(string group, bool ignoreCase)
        {
            group = (group ?? string.Empty).TrimEnd('\\');
            return Connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Group && string.Equals(c.GroupMain?.TrimEnd('\\'), group, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        /// <summary>
        /// The sub-connections of the entry; none for null.
        /// </summary>
        public Connection[] FindSubConnections(Connection connection)
        {
            return connection == null ? [] : Connections.Where(c => c.ParentID == connection.IDString).ToArray();
        }
    }
}
