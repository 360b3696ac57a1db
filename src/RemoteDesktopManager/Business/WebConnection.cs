namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The web settings of an entry: auto-fill, proxy and how the browser opens.
    /// </summary>
    public class WebConnection : IWebConnection
    {
        /// <summary>
        /// The id of the page's user name field.
        /// </summary>
        public string UserNameControlId { get; set; }

        /// <summary>
        /// The id of the page's password field.
        /// </summary>
        public string PasswordControlId { get; set; }

        /// <summary>
        /// The proxy host.
        /// </summary>
        public string ProxyUrl { get; set; }

        /// <summary>
        /// Where the proxy credentials come from.
        /// </summary>
        public CredentialSourceMode ProxyCredentialSource { get; set; }

        /// <summary>
        /// The proxy password.
        /// </summary>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// The proxy user name.
        /// </summary>
        public string ProxyUsername { get; set; }

        /// <summary>
        /// The proxy port.
        /// </summary>
        public int ProxyPort { get; set; }

        /// <summary>
        /// The proxy the browser uses.
        /// </summary>
        public ChromeProxyType ChromeProxyType { get; set; }

        /// <summary>
        /// Whether the browser uses the user data folder below.
        /// </summary>
        public bool UseUserDataPath { get; set; }

        /// <summary>
        /// The browser's user data folder.
        /// </summary>
        public string UserDataPath { get; set; }

        /// <summary>
        /// Whether the browser uses the profile below.
        /// </summary>
        public bool UseProfileFolderName { get; set; }

        /// <summary>
        /// The browser profile's folder name.
        /// </summary>
        public string ProfileFolderName { get; set; }

        /// <summary>
        /// Whether the site opens in a new window.
        /// </summary>
        public bool OpenInNewWindow { get; set; }

        /// <summary>
        /// Whether the site opens in a private (incognito) session.
        /// </summary>
        public bool PrivateSessionMode { get; set; }

        /// <summary>
        /// The name of the private vault entry that holds the site's one-time password.
        /// </summary>
        public string OTPPrivateVaultSearch { get; set; }
    }
}
