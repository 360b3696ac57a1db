using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ActionManager
    {
        public static void ResolveSensitivesAndPasswords(Connection[] connections)
        {
            throw new NotImplementedException();
        }
        public static Connection[] UnParentConnection(ConnectionEngine engine, Connection connection)
        {
            throw new NotImplementedException();
        }
        public static string ResolveSensitiveOrPassword(string value, bool isSensitive)
        {
            throw new NotImplementedException();
        }
    }
}
