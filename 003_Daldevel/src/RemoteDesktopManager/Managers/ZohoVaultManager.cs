using PasswordManagerAccess.ZohoVault;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ZohoVaultManager
    {
        public static Account GetAccount(string id)
        {
            throw new NotImplementedException();
        }
        public static Account[] GetAccounts()
        {
            throw new NotImplementedException();
        }
        public static bool InitializeVault(string username, string password, string passphrase)
        {
            throw new NotImplementedException();
        }
    }
}
