using PasswordManagerAccess.ZohoVault;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Signs in to the Zoho Vault and keeps its accounts.
    /// </summary>
    public static class ZohoVaultManager
    {
        private static Account[] accounts = Array.Empty<Account>();

        /// <summary>
        /// The account of that id; null when the vault has none.
        /// </summary>
        public static Account GetAccount(string id)
        {
            return accounts.FirstOrDefault(a => a.Id == id);
        }

        /// <summary>
        /// The accounts of the vault opened last.
        /// </summary>
        public static Account[] GetAccounts()
        {
            return accounts;
        }

        /// <summary>
        /// Signs in and reads the vault's accounts; false, with no account kept, when the vault
        /// refuses the login or cannot be opened.
        /// </summary>
        public static bool InitializeVault(string username, string password, string passphrase)
        {
            try
            {
                accounts = Vault.Open(username, password, passphrase).Accounts;
                return true;
            }
            catch (Exception ex) when (ex is BadCredentialsException || ex is IOException || ex is System.Text.Json.JsonException)
            {
                LogManager.LogError(ex);
                accounts = Array.Empty<Account>();
                return false;
            }
        }
    }
}
