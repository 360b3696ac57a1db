// Stand-in for the PasswordManagerAccess package (not served): an account of the vault.
namespace PasswordManagerAccess.ZohoVault
{
    /// <summary>
    /// An account of the vault.
    /// </summary>
    public class Account
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Url { get; set; }
        public string Note { get; set; }
    }
}
