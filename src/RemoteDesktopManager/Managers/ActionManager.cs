using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ActionManager
    {
        /// <summary>
        /// Has the data source fill in the secrets of the entries.
        /// </summary>
        public static void ResolveSensitivesAndPasswords(Connection[] connections)
        {
            connections.ForEach(connection => ConnectionManager.DataSource?.ResolvePasswords(connection));
        }
        /// <summary>
        /// Detaches the sub-connection from its parent; it stays in its folder. Returns the
        /// detached entry.
        /// </summary>
        public static Connection[] UnParentConnection(ConnectionEngine engine, Connection connection)
        {
            connection.ParentID = null;
            return [connection];
        }
        /// <summary>
        /// The value to hand out: the data source keeps values as they are, so it is the value
        /// itself.
        /// </summary>
        public static string ResolveSensitiveOrPassword(string value, bool isSensitive)
        {
            return value;
        }
    }
}
