using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionTypeManager
    {
        public static ConnectionTypeDescriptor[] Descriptors { get; set; }
        public static AddOnConnectionTypeDescriptor RegisterAddOn(ISessionAddOn addOn, bool isAddOn)
        {
            throw new NotImplementedException();
        }
        public static ConnectionTypeDescriptor Find(Connection connection)
        {
            throw new NotImplementedException();
        }
    }
}
