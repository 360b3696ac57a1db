namespace Daldevel.RemoteDesktopManager
{
    public enum VPNApplication
    {
        Jetsocat,
    }
}
