namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SecurityRoleManager
    {
        public static string[] FormatRolesForStorage(string[] roles)
        {
            throw new NotImplementedException();
        }
    }
}
