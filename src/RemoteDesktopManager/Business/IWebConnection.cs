namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The web settings of an entry that the browser side reads.
    /// </summary>
    public interface IWebConnection
    {
        /// <summary>
        /// The name of the private vault entry that holds the site's one-time password.
        /// </summary>
        string OTPPrivateVaultSearch { get; }
    }
}
