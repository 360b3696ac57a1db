using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebConnection
    {
        public string UserNameControlId { get; set; }
        public string PasswordControlId { get; set; }
        public string ProxyUrl { get; set; }
        public CredentialSourceMode ProxyCredentialSource { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyUsername { get; set; }
        public int ProxyPort { get; set; }
        public ChromeProxyType ChromeProxyType { get; set; }
        public bool UseUserDataPath { get; set; }
        public string UserDataPath { get; set; }
        public bool UseProfileFolderName { get; set; }
        public string ProfileFolderName { get; set; }
        public bool OpenInNewWindow { get; set; }
    }
}
