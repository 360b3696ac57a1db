using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager.AddOn
{
    public enum AddOnType
    {
        Session,
        VPN,
        SessionImport,
        SessionTool,
    }
}
