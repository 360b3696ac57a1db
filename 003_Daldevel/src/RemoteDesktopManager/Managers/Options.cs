using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class Options
    {
        public int QuickConnectMaxItem { get; set; }
        public List<string> QuickConnect { get; set; }
        public string QuickConnectPrefix { get; set; }
        public int HttpBrowserLinkerRDMPort { get; set; }
        public int ClearClipboardDelay { get; set; }
        public WebBrowserApplication DefaultWebBrowserApplication { get; set; }
        public ClipboardCopyMethod ClipboardCopy { get; set; }
        public bool IsDebugLevel(DebugLevel level)
        {
            throw new NotImplementedException();
        }
        public string[] InstalledAddOns { get; set; }
        public bool UseDefaultSort { get; set; }
    }
}
