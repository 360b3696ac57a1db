namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The application that opens a VPN entry.
    /// </summary>
    public enum VPNApplication
    {
        None,
        Jetsocat,
    }
}
