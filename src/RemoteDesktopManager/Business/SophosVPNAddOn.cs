using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated Sophos VPN VPN add-on.
    /// </summary>
    public class SophosVPNAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{7D7C3998-8252-473F-B4E2-AFA33B889A1B}";

        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "Sophos VPN";
    }
}
