using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class RDPConnection
    {
        public string GatewayHostname { get; set; }
        public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }
        public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }
    }
}
