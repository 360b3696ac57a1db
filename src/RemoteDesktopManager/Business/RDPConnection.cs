namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry's RDP settings: its RD gateway.
    /// </summary>
    public class RDPConnection
    {
        public string GatewayHostname { get; set; }
        public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }
        public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }
    }
}
