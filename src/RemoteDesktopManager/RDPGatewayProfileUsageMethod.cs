/*
 * How a gateway profile is used; SpecificSettings is the only value.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum RDPGatewayProfileUsageMethod
    {
        SpecificSettings,
    }
}
