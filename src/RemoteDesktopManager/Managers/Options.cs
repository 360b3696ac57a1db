namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The user's options, saved as XML in the descriptor's option file.
    /// </summary>
    public class Options
    {
        public ClipboardCopyMethod ClipboardCopy { get; set; } = ClipboardCopyMethod.Legacy;

        /// <summary>
        /// Ticks (seconds) after which a copied value is cleared from the clipboard; 0 keeps it.
        /// </summary>
        public int ClearClipboardDelay { get; set; }

        public DebugLevel DebugLevel { get; set; }

        public WebBrowserApplication DefaultWebBrowserApplication { get; set; }

        /// <summary>
        /// The port of the browser extension link; 0 or less means the default port.
        /// </summary>
        public int HttpBrowserLinkerRDMPort { get; set; }

        public string[] InstalledAddOns { get; set; } = Array.Empty<string>();

        /// <summary>
        /// The quick connect history, newest first.
        /// </summary>
        public List<string> QuickConnect { get; set; } = new List<string>();

        public int QuickConnectMaxItem { get; set; } = 10;

        public string QuickConnectPrefix { get; set; } = string.Empty;

        public bool UseDefaultSort { get; set; } = true;

        /// <summary>
        /// True when the debug level asks for at least the given level of detail.
        /// </summary>
        public bool IsDebugLevel(DebugLevel level)
        {
            return DebugLevel >= level;
        }
    }
}
