using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class ImportResult
    {
        public Connection[] Added { get; set; }
    }
}
