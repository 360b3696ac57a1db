/*
 * Base description of a desktop application edition: its identity, license product, option and
 * layout file names, update-check keys and web links. Subclasses supply the abstract identity
 * members such as ApplicationTag and OptionBaseFileName. The option file names and update keys are
 * built from those members on each read. Virtual members give defaults, often null or empty for
 * links an edition may not have, for subclasses to override, while ClientPlatform is fixed to
 * Linux.
 */
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System.Diagnostics.CodeAnalysis;

namespace Daldevel.RemoteDesktopManager
{
    public abstract class ApplicationDescriptor : IApplicationDescriptor
    {
        #region Constant

        /// <summary>
        /// Extension returned by DefaultExtension; RDM_FILTER is the same name without the dot and
        /// is the only entry of DefaultFilter.
        /// </summary>
        private const string DEFAULT_EXTENSION = ".rdm";

        private const string RDM_FILTER = "rdm";

        #endregion

        #region Property

        public string ApplicationNameNoSpace
        {
            // Removes only plain spaces, so "Remote Desktop Manager" becomes
            // "RemoteDesktopManager"; tabs and other whitespace are kept.
            get { return ApplicationName.Replace(" ", string.Empty); }
        }

        public abstract string ApplicationName { get; }

        /// <summary>
        /// License Product Name
        /// </summary>
        public abstract ProductLicense.ProductNames Product { get; }

        public abstract string ApplicationTag { get; }

        public abstract ApplicationType ApplicationType { get; }

        public abstract string ChangeHistoryUpdateBetaUrl { get; }

        public abstract string ChangeHistoryUpdateUrl { get; }

        public abstract ApplicationSource ClientApplication { get; }

        public virtual string DefaultExtension
        {
            get { return DEFAULT_EXTENSION; }
        }

        public string DefaultLayoutFileName
        {
            get { return OptionBaseFileName + "Layout" + SystemManager.AssemblyVersion.Replace(".", string.Empty) + ".lyt"; }
        }

        public abstract string ExecutableName { get; }

        public virtual int HttpBrowserLinkerPort
        {
            get
            {
                // A stored port of zero or less means unset and falls back to 19443; any positive
                // value is returned unchanged with no range check.
                if (OptionManager.Options.HttpBrowserLinkerRDMPort <= 0)
                    return 19443;
                else
                    return OptionManager.Options.HttpBrowserLinkerRDMPort;
            }
        }

        public virtual bool JumpSupported
        {
            get { return true; }
        }

        public abstract string LocalApplicationSubDirectory { get; }

        public virtual string LicenseProductName
        {
            get { return "Rem: Remote Desktop Manager"; }
        }

        public virtual string LicenseProductVersion
        {
            get { return "5.0"; }
        }

        public virtual string ManifestEnterpriseImage
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Each option file shares OptionBaseFileName and differs only by extension (.ext, .cfg,
        /// .enc, .stv or .qtb), so a base name of "App" gives "App.cfg" for OptionFileName.
        /// </summary>
        public string OptionExtensionFileName
        {
            get { return this.OptionBaseFileName + ".ext"; }
        }

        public string OptionFileName
        {
            get { return this.OptionBaseFileName + ".cfg"; }
        }

        public string OptionEncryptionFileName
        {
            get { return this.OptionBaseFileName + ".enc"; }
        }

        public string OptionSensitiveFileName
        {
            get { return this.OptionBaseFileName + ".stv"; }
        }

        public string OptionQuickToolbarFileName
        {
            get { return this.OptionBaseFileName + ".qtb"; }
        }

        public abstract string OptionBaseFileName { get; }

        public virtual string RegisterFreeHelpUrl
        {
            get { return string.Empty; }
        }

        public virtual string RegistryApplicationPath
        {
            // Null here means no registry path is defined; RegistryPolicyPath uses the same
            // default.
            get { return null; }
        }

        public virtual string RegistryPolicyPath
        {
            get { return null; }
        }

        public abstract Image ApplicationIcon { get; }

        public abstract Image ApplicationLarge { get; }

        public abstract Image ApplicationSmall { get; }

        /// <summary>
        /// Alias of ApplicationTag that reads it on every call, so the two always agree.
        /// </summary>
        public string Tag
        {
            get { return ApplicationTag; }
        }

        /// <summary>
        /// GA Tracking campaing filter code
        /// </summary>
        public virtual string TrackingCode
        {
            get { return "rdm"; }
        }

        public string UpdateProgramExe
        {
            // These three return key prefixes that still contain a {0} placeholder for a format
            // call: with tag "Abc" and argument 2, string.Format gives "Abc2.Exe=".
            get { return ApplicationTag + "{0}.Exe="; }
        }

        public string UpdateProgramUrl
        {
            get { return ApplicationTag + "{0}.Url="; }
        }

        public string UpdateProgramVersion
        {
            get { return ApplicationTag + "{0}.Version="; }
        }

        public virtual string WebSiteBuy
        {
            get { return UrlConsts.DALDEVEL_STORE; }
        }

        public virtual string WebSiteChangeHistory
        {
            // Null defaults like this one stand for links the edition does not provide; subclasses
            // override the ones they have.
            get { return null; }
        }

        public virtual string WebSiteDownload
        {
            get { return "https://api.vendor.example/Redirection/a951b346-8726-4548-8a46-7f9845f10320"; }
        }

        public virtual string WebSiteDownloadFree
        {
            get { return "https://api.vendor.example/Redirection/924af28f-0e2d-41b1-b1f5-66772c40cc0c"; }
        }

        public virtual string WebSiteFeatures
        {
            get { return null; }
        }

        public virtual string WebSiteFollowUs
        {
            get { return null; }
        }

        public virtual string WebSiteFollowUsBlog
        {
            get { return "https://blog.vendor.example"; }
        }

        public virtual string WebSiteForum
        {
            get { return "http://forum.vendor.example"; }
        }

        public virtual string WebSiteHelp
        {
            get { return null; }
        }

        public virtual string WebSiteHome
        {
            get { return "https://api.vendor.example/Redirection/8a4b792e-ddf8-4678-9c79-a000b7bfeae4"; }
        }

        public virtual string WebSiteTranslationContribute
        {
            get { return "https://vendor.example/Home/Contribute"; }
        }

        public virtual string WebSiteTranslationManager
        {
            get { return "https://translate.vendor.example/Sneunama.application"; }
        }

        public virtual string WebSiteTrial
        {
            get { return "https://api.vendor.example/Redirection/13705789-4e3f-43f3-9d0d-5c2faa574189"; }
        }

        public virtual string WebSiteTwoFactorEmailHelp
        {
            get { return null; }
        }

        public virtual string WebSiteTwoFactorHelp
        {
            get { return null; }
        }

        public virtual string WebSiteTwoFactorSmsHelp
        {
            get { return null; }
        }

        public virtual string WebSiteWelcome
        {
            get { return "https://vendor.example"; }
        }

        public virtual string WebSiteWhatsNew
        {
            get { return "https://vendor.example/remote-desktop-manager/release-notes"; }
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Rejects every connection type by default; an edition must override this to allow any.
        /// </summary>
        public virtual bool IsValidConnectionType(ConnectionType connectionType)
        {
            return false;
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void SetFileAssociation()
        {
        }

        #endregion

        /// <summary>
        /// Defaults to the regular application icon; DashboardApplicationLarge likewise defaults to
        /// ApplicationLarge.
        /// </summary>
        public virtual Image ApplicationTrayIcon
        {
            get { return ApplicationIcon; }
        }

        public ApplicationPlatform ClientPlatform
        {
            // Not virtual, so every edition reports Linux.
            get { return ApplicationPlatform.Linux; }
        }

        public virtual Image DashboardApplicationLarge
        {
            get { return ApplicationLarge; }
        }

        /// <summary>
        /// Both filters build a new array on each read, so a caller can change the result without
        /// affecting later reads.
        /// </summary>
        public virtual string[] DefaultFilter
        {
            get { return new[] { RDM_FILTER }; }
        }

        public virtual string[] ImportFilter
        {
            get { return new string[]{}; }
        }

        public string OptionLayoutFileName
        {
            get { return OptionBaseFileName + ".lyt"; }
        }

        public virtual string TrackingWebSite
        {
            get { return "vendor.example"; }
        }

        [SuppressMessage("ReSharper", "CA1822")] // static will break ToDictionary since we get the method name from reflection
        public string UpdateFeedUrl
        {
            get { return "http://vendor.example/products.htm"; }
        }

        [SuppressMessage("ReSharper", "CA1822")] // static will break ToDictionary since we get the method name from reflection
        public string UpdateFeedBetaUrl
        {
            get { return "http://vendor.example/products.htm"; }
        }
    }
}
