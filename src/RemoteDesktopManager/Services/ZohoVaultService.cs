/*
 * Exposes Zoho Vault account lookup and vault initialisation as a service by forwarding each call
 * unchanged to ZohoVaultManager.
 */
using Daldevel.RemoteDesktopManager.Managers;
using PasswordManagerAccess.ZohoVault;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ZohoVaultService : IZohoVaultService, IService
    {
        public string ServiceName => "ZohoVaultService";

        public Account GetAccount(string id) => ZohoVaultManager.GetAccount(id);
        
        public Account[] GetAccounts() => ZohoVaultManager.GetAccounts();
        
        /// <summary>
        /// Returns the manager's success flag; InitializeVault presumably must succeed before
        /// account reads, although this class does not enforce that order.
        /// </summary>
        public bool InitializeVault(string username, string password,string passphrase) => ZohoVaultManager.InitializeVault(username, password, passphrase);
    }
}
