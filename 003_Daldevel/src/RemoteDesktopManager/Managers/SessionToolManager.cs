using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SessionToolManager
    {
        public static void RegisterAddOn(ISessionToolAddOn addOn)
        {
            throw new NotImplementedException();
        }
    }
}
