// Stand-in for the PasswordManagerAccess package (not served) and the remote Zoho Vault sign-in
// service behind it: the vault is a local JSON file named by the ZOHO_VAULT_FILE environment
// setting, holding the login it accepts and its accounts:
// { "Username": "...", "Password": "...", "Passphrase": "...", "Accounts": [ { "Id": "...", "Name": "...", ... } ] }
using System.Text.Json;

namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// A login that the vault refuses.
    /// </summary>
    public class BadCredentialsException : Exception
    {
        public BadCredentialsException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// An opened vault and its accounts.
    /// </summary>
    public class Vault
    {
        public const string FileSetting = "ZOHO_VAULT_FILE";

        private class Store
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public string Passphrase { get; set; }
            public Account[] Accounts { get; set; }
        }

        private Vault(Account[] accounts)
        {
            Accounts = accounts;
        }

        /// <summary>
        /// The vault's accounts.
        /// </summary>
        public Account[] Accounts { get; }

        /// <summary>
        /// Signs in and opens the vault; a login or passphrase that does not match is refused.
        /// </summary>
        public static Vault Open(string username, string password, string passphrase)
        {
            var fileName = Environment.GetEnvironmentVariable(FileSetting);
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                throw new FileNotFoundException("The vault file is not found", fileName);
            }

            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(fileName));
            if (store.Username != username || store.Password != password)
            {
                throw new BadCredentialsException("Invalid username or password");
            }

            if (store.Passphrase != passphrase)
            {
                throw new BadCredentialsException("Invalid passphrase");
            }

            return new Vault(store.Accounts ?? Array.Empty<Account>());
        }
    }
}
