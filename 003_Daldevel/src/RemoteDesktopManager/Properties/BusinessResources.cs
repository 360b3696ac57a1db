namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class BusinessResources
    {
        public static string ConnectionType_FileExplorer { get; set; }
        public static string AddOnType_Session { get; set; }
        public static string AddOnType_VPN { get; set; }
        public static string AddOnType_Import { get; set; }
        public static string AddOnType_SessionTool { get; set; }
    }
}
