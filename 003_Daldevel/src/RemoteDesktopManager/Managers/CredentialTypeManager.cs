using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CredentialTypeManager
    {
        public static CredentialInfo GetCredentialResolved(Connection connection, string credentialId)
        {
            throw new NotImplementedException();
        }
    }
}
