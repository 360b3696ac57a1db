namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The VPN settings of an entry.
    /// </summary>
    public class VPNConnection
    {
        /// <summary>
        /// The application that opens the VPN.
        /// </summary>
        public VPNApplication Application { get; set; }
    }
}
