using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class EngineCurrencyManager
    {
        public static ConnectionEngine DataSourceEngine { get; set; }
        public static ConnectionEngine CurrentUIEngine { get; set; }
        public static ConnectionEngine GlobalEngine { get; set; }
        public static ConnectionEngine FromConnection(Connection connection)
        {
            throw new NotImplementedException();
        }
    }
}
