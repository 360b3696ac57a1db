using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SecurityManager
    {
        /// <summary>
        /// Whether the user may add entries into the folder: the data file is the user's own, so
        /// always.
        /// </summary>
        public static Task<bool> CanAdd(Connection connection)
        {
            return Task.FromResult(true);
        }
    }
}
