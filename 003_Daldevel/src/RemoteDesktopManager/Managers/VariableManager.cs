using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class VariableManager
    {
        public static string ReplaceVariables(string text, Connection connection, int x, bool includePassword)
        {
            throw new NotImplementedException();
        }
        public static Connection ApplyVariables(bool a, bool b, Connection connection, int x, bool c)
        {
            throw new NotImplementedException();
        }
    }
}
