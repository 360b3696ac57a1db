using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated SonicWall NetExtender VPN add-on.
    /// </summary>
    public class SonicWallNetExtenderAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{B6E77DC3-DC68-44C4-AAFE-ADFD000FD5E9}";

        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "SonicWall NetExtender";
    }
}
