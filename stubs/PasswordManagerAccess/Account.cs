namespace PasswordManagerAccess.ZohoVault
{
    public class Account
    {
    }
}
