using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class VPNManager
    {
        public static AddOnVPNTypeDescriptor RegisterAddOn(IVPNAddOn addOn, bool isAddOn)
        {
            throw new NotImplementedException();
        }
    }
}
