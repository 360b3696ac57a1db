using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AnyDeskAddOnConnector : ISessionAddOnConnector
    {
        public AnyDeskAddOnConnector()
        {
        }
    }
}
