namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// The names of the program's entry and add-on types.
    /// </summary>
    public static class BusinessResources
    {
        public static string AddOnType_Import => "Import";

        public static string AddOnType_Session => "Session";

        public static string AddOnType_SessionTool => "Session tool";

        public static string AddOnType_VPN => "VPN";

        public static string ConnectionType_FileExplorer => "File explorer";
    }
}
