using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LocalizationManager
    {
        private static CultureInfo treeViewCultureInfo;

        /// <summary>
        /// The culture the trees sort by; the current culture unless set.
        /// </summary>
        public static CultureInfo TreeViewCultureInfo
        {
            get { return treeViewCultureInfo ?? CultureInfo.CurrentCulture; }
            set { treeViewCultureInfo = value; }
        }
    }
}
