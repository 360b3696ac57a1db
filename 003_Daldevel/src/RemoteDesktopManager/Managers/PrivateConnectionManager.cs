using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PrivateConnectionManager
    {
        public static bool IsCurrent { get; set; }
        public static ConnectionEngine Engine { get; set; }
    }
}
