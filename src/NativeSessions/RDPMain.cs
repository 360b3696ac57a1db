/*
 * Defines the data carried into and out of an RDP session. RDPConfiguration is a flat bag of
 * connection, credential, display, redirection, shell, performance and gateway settings, and
 * RDPConnectionResult reports how a connection ended. Neither type has logic or validation, so
 * whatever reads them must handle unset values.
 */
using Daldevel.RemoteDesktopManager;
using System.Runtime.CompilerServices;
using Services;
using Daldevel.Utils;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// Every property starts at its type's default: strings and RedirectedDrives are null, numbers
    /// are 0, flags are false and enum properties hold their zero member. A caller must therefore
    /// set each value it needs.
    /// </summary>
    public class RDPConfiguration
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
        public string UserSpecifiedServerName { get; set; }
        public string AuthenticationPackageList { get; set; }
        /// <summary>
        /// CodecLevel, ScreenColor and the other plain int settings accept any int, since no range
        /// is checked here.
        /// </summary>
        public int CodecLevel { get; set; }
        public int ScreenColor { get; set; }
        public bool UseNLA { get; set; }
        public bool UseTLS { get; set; }
        public bool UseRDP { get; set; }
        public bool PromptCredentialOnce { get; set; }
        public RDPScreenSizingMode ScreenSizingMode { get; set; }
        public ScreenSize ScreenSize { get; set; }
        /// <summary>
        /// Height and Width sit beside ScreenSize and ScreenSizingMode, and nothing here ties them
        /// together.
        /// </summary>
        public int Height { get; set; }
        public int Width { get; set; }
        public string SSPIModule { get; set; }
        public bool SmartSizing { get; set; }
        public bool AlwaysPromptCredential { get; set; }
        public bool UseConsoleMode { get; set; }
        public bool UseRestrictAdminMode { get; set; }
        public bool RedirectAudioCapture { get; set; }
        public int RedirectAudio { get; set; }
        public string PreConnectionBlob { get; set; }
        public bool RedirectPrinters { get; set; }
        public bool RedirectSerialPorts { get; set; }
        public bool RedirectHardDrives { get; set; }
        public bool RedirectAllDrives { get; set; }
        public bool RedirectHomeFolder { get; set; }
        public bool RedirectSpecificFolders { get; set; }
        /// <summary>
        /// Can stay null even when RedirectSpecificFolders is true, because nothing here keeps the
        /// two in step.
        /// </summary>
        public string[] RedirectedDrives { get; set; }
        public bool RedirectClipboard { get; set; }
        public bool RedirectSmartCards { get; set; }
        public string KerberosKdcUrl { get; set; }
        public int KeyboardLayoutID { get; set; }
        public bool SendUnicode { get; set; }
        public uint TcpAckTimeout { get; set; }
        public bool UseAlternateShell { get; set; }
        public bool UseSeamlessMode { get; set; }
        public bool UseExecuteAfterLogin { get; set; }
        public string AlternateShell { get; set; }
        public string ShellWorkingDirectory { get; set; }
        public string RemoteApplicationProgram { get; set; }
        public string RemoteApplicationCmdLine { get; set; }
        public string AfterLoginProgram { get; set; }
        public int AfterLoginDelay { get; set; }
        public bool DisableWallpaper { get; set; }
        public bool AllowFontSmoothing { get; set; }
        public bool AllowDesktopComposition { get; set; }
        public bool EnableBitmapCache { get; set; }
        public bool DisableFullWindowDrag { get; set; }
        public bool DisableMenuAnims { get; set; }
        public bool DisableThemes { get; set; }
        public string LoadBalancingInfo { get; set; }
        public AuthentificationLevel AuthentificationLevel { get; set; }
        public string GatewayHostname { get; set; }
        /// <summary>
        /// GatewayPort is uint while Port is int, so moving a value between them needs a cast.
        /// </summary>
        public uint GatewayPort { get; set; }
        public string GatewayUsername { get; set; }
        public string GatewayPassword { get; set; }
        public string GatewayDomain { get; set; }
        public bool GatewayBypassLocal { get; set; }
        public bool OpenGatewayIfNoPing { get; set; }
        public bool OptimizeForXRDP { get; set; }
        public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }
        public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }
        public string HyperVInstance { get; set; }
        public bool UseEnhancedMode { get; set; }

        public RDPType RDPType { get; set; }

        public bool EnableMSTSCCredentialParsing { get; set; }
    }

    /// <summary>
    /// As a struct it is copied on assignment. Its default value has ErrorCode 0 and Succesful
    /// false, so a zero code alone does not mean success.
    /// </summary>
    public struct RDPConnectionResult
    {
        public int ErrorCode { get; set; }
        public bool Succesful { get; set; }
    }
}
