namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Links that tell the web site which campaign of the program they come from.
    /// </summary>
    public static class TrackingManager
    {
        /// <summary>
        /// The campaign of the update check.
        /// </summary>
        public static string CampaignCheckUpdate => "CheckUpdate";

        /// <summary>
        /// The url with the campaign added as its utm_campaign query parameter.
        /// </summary>
        public static string CreateUrl(string url, string campaign)
        {
            return url + (url.Contains('?') ? "&" : "?") + "utm_campaign=" + Uri.EscapeDataString(campaign);
        }
    }
}
