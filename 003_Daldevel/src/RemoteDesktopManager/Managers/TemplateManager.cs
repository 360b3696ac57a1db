using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class TemplateManager
    {
        public static Connection CreateFromTemplate(string template, bool x, ConnectionType type)
        {
            throw new NotImplementedException();
        }
    }
}
