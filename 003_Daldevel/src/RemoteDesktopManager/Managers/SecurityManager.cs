using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SecurityManager
    {
        public static Task<bool> CanAdd(Connection connection)
        {
            throw new NotImplementedException();
        }
    }
}
