/*
 * Identifies the Viscosity VPN add-on to IVPNAddOn users by a fixed GUID and a fixed name. AddOnID
 * parses ADDON_ID anew on every read.
 */
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated Viscosity VPN add-on.
    /// </summary>
    public class ViscosityAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{68948F04-1F69-4176-A48B-FEE50721A8AF}";

        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "Viscosity";
    }
}
