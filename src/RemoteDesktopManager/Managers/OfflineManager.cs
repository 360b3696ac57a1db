namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OfflineManager
    {
        /// <summary>
        /// True while the data source is used offline; the data file is local, so false unless set.
        /// </summary>
        public static bool IsOffline { get; set; }
    }
}
