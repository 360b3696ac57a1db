namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SecurityRoleManager
    {
        /// <summary>
        /// The roles as stored: trimmed, without empty ones.
        /// </summary>
        public static string[] FormatRolesForStorage(string[] roles)
        {
            return roles.Select(r => r?.Trim()).Where(r => !string.IsNullOrEmpty(r)).ToArray();
        }
    }
}
