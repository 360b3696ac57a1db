namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A user name, domain and password.
    /// </summary>
    public class CredentialInfo
    {
        public string UserName { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
    }
}
