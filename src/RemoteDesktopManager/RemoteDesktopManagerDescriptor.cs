/*
 * Supplies the values for the Linux Remote Desktop Manager edition on top of
 * ApplicationDescriptor: name, tag, license product, freeware type, icons, file and registry
 * names, import filters and web links. Most members return constants or fixed strings. The
 * change-history update links are passed through TrackingManager.CreateUrl with the update-check
 * campaign on each read.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    public class RemoteDesktopManagerDescriptor : ApplicationDescriptor
    {
        #region Property

        public override string ApplicationName
        {
            get { return APPLICATION_NAME; }
        }

        public override ProductLicense.ProductNames Product
        {
            get { return ProductLicense.ProductNames.RemoteDesktopManager; }
        }

        public override string ApplicationTag
        {
            // Combined with the base class's update keys, this tag yields prefixes such as
            // "RDMLinux{0}.Exe=".
            get { return "RDMLinux"; }
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Freeware; }
        }

        public override string ChangeHistoryUpdateBetaUrl
        {
            get { return TrackingManager.CreateUrl(@"https://vendor.example/data/RdmlinuxChangeHistoryBetaUpdate.htm", TrackingManager.CampaignCheckUpdate); }
        }

        public override string ChangeHistoryUpdateUrl
        {
            get { return TrackingManager.CreateUrl(@"https://vendor.example/data/RdmlinuxChangeHistoryUpdate.htm", TrackingManager.CampaignCheckUpdate); }
        }

        /// <summary>
        /// Overrides the base null so this edition has a follow-us link.
        /// </summary>
        public override string WebSiteFollowUs
        {
            get { return "https://vendor.example/Home/FollowUs"; }
        }

        public override ApplicationSource ClientApplication
        {
            get { return ApplicationSource.RemoteDesktopManager; }
        }

        public override string LocalApplicationSubDirectory
        {
            get { return LOCAL_APPLICATION_SUB_DIRECTORY; }
        }

        public override string OptionBaseFileName
        {
            // With this base name the option files become RemoteDesktopManager.cfg, .enc, .stv,
            // .ext and .qtb, and ExecutableName returns the same text.
            get { return BASE_OPTION_FILE_NAME; }
        }

        public override string RegisterFreeHelpUrl
        {
            get { return "http://helprdm.vendor.example/registration_freeedition.htm"; }
        }

        public override string RegistryApplicationPath
        {
            get { return REGISTRY_INSTALL_PATH; }
        }

        public override string RegistryPolicyPath
        {
            get { return REGISTRY_POLICY_PATH; }
        }

        public override string WebSiteTwoFactorEmailHelp
        {
            get { return "http://helpserver.vendor.example/2fasettings_email.htm"; }
        }

        public override string WebSiteTwoFactorHelp
        {
            get { return "http://helpserver.vendor.example/2fasetting_summarydialog.htm"; }
        }

        public override string WebSiteTwoFactorSmsHelp
        {
            get { return "http://helpserver.vendor.example/2fasettings_sms.htm"; }
        }

        #endregion

        #region Virtual Methods

        public override bool IsValidConnectionType(ConnectionType connectionType)
        {
            // Accepts every connection type, where the base class accepts none.
            return true;
        }

        #endregion

        #region Property

        public override Daldevel.Drawing.Image ApplicationIcon
        {
            // Returns the small image resource, the same one as ApplicationSmall; the inherited
            // tray icon therefore uses it as well.
            get { return ImageResources.ApplicationSmall; }
        }

        public override Daldevel.Drawing.Image ApplicationLarge
        {
            get { return ImageResources.ApplicationLarge; }
        }

        public override Daldevel.Drawing.Image ApplicationSmall
        {
            get { return ImageResources.ApplicationSmall; }
        }

        public override string ExecutableName
        {
            get { return BASE_OPTION_FILE_NAME; }
        }

        public override string WebSiteForum
        {
            get { return "https://forum.vendor.example/product/rdm-linux"; }
        }

        public override string[] ImportFilter
        {
            // Import accepts three extensions, while DefaultFilter, which is not overridden, still
            // offers only "rdm".
            get { return new[] { "pvm", "rdm", "xml" }; }
        }

        public override string ManifestEnterpriseImage
        {
            get { return MANIFEST_ENTERPRISE; }
        }

        public override string WebSiteChangeHistory
        {
            get { return "https://vendor.example/remote-desktop-manager/release-notes/linux"; }
        }

        public override string WebSiteFeatures
        {
            get { return "https://vendor.example/remote-desktop-manager/features"; }
        }

        public override string WebSiteHelp
        {
            get { return "https://docs.vendor.example/rdm/windows/overview/what-is-rdm/"; }
        }

        /// <summary>
        /// With its spaces removed, this gives ApplicationNameNoSpace "RemoteDesktopManager", which
        /// equals BASE_OPTION_FILE_NAME.
        /// </summary>
        private const string APPLICATION_NAME = "Remote Desktop Manager";

        private const string BASE_OPTION_FILE_NAME = "RemoteDesktopManager";

        /// <summary>
        /// Uses backslash separators as written, whatever the platform's directory separator is.
        /// </summary>
        private const string LOCAL_APPLICATION_SUB_DIRECTORY = @"Daldevel\RemoteDesktopManager";

        /// <summary>
        /// Resource name returned by ManifestEnterpriseImage; the base class returns an empty
        /// string instead.
        /// </summary>
        private const string MANIFEST_ENTERPRISE = "Daldevel.RemoteDesktopManager.RDMEnterprise.png";

        /// <summary>
        /// Registry-style key paths returned by RegistryApplicationPath and RegistryPolicyPath; the
        /// base class returns null for both.
        /// </summary>
        private const string REGISTRY_INSTALL_PATH = @"SOFTWARE\RemoteDesktopManager";

        private const string REGISTRY_POLICY_PATH = @"SOFTWARE\Policies\Daldevel\RemoteDesktopManager";

        #endregion
    }
}
