using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class VPNConnection
    {
        public VPNApplication Application { get; set; }
    }
}
