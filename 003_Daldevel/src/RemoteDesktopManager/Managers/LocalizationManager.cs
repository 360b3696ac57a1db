using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LocalizationManager
    {
        public static CultureInfo TreeViewCultureInfo { get; set; }
    }
}
