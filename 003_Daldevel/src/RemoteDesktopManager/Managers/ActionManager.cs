using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ActionManager
    {
        public static void ResolveSensitivesAndPasswords(Connection[] connections)
        {
            throw new NotImplementedException();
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
        public static string ResolveSensitiveOrPassword(string value, bool isSensitive)
        {
            throw new NotImplementedException();
        }
    }
}
