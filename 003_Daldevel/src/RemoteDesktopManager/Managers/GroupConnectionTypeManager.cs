using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class GroupConnectionTypeManager
    {
        public static void TrimGroupsFromSelection(Connection[] a, Connection[] b)
        {
            throw new NotImplementedException();
        }
    }
}
