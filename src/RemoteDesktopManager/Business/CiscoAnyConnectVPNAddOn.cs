using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated Cisco AnyConnect VPN add-on.
    /// </summary>
    public class CiscoAnyConnectVPNAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{D6495567-2914-4292-9970-4BDA2A2D109B}";

        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "Cisco AnyConnect";
    }
}
