using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AnyDeskAddOnDescriptor : ISessionAddOnDescriptor
    {
        public AnyDeskAddOnDescriptor()
        {
        }
    }
}
