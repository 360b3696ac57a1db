/*
 * Identifies the NoMachine VPN add-on to IVPNAddOn users by a fixed GUID and a fixed name. AddOnID
 * parses ADDON_ID anew on every read.
 */
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated NoMachine VPN add-on.
    /// </summary>
    public class NoMachineAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{15E0A254-17AD-44AC-BE37-7C3D7DBF3520}";

        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "NoMachine";
    }
}
