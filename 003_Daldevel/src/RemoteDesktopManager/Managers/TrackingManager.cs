namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class TrackingManager
    {
        public static string CreateUrl(string url, string campaign)
        {
            throw new NotImplementedException();
        }
        public static string CampaignCheckUpdate { get; set; }
    }
}
