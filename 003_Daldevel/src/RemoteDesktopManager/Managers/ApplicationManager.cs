using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ApplicationManager
    {
        public static IApplicationDescriptor Descriptor { get; set; }
    }
}
