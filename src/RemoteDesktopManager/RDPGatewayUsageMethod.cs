/*
 * When the gateway is used; UseRDGIfDirectFails is the only value.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum RDPGatewayUsageMethod
    {
        UseRDGIfDirectFails,
    }
}
