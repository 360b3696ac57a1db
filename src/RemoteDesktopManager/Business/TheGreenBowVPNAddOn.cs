using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated TheGreenBow VPN VPN add-on.
    /// </summary>
    public class TheGreenBowVPNAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{A6CBFC26-ED6F-46E2-AF03-FFA2DAEE0233}";

        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "TheGreenBow VPN";
    }
}
