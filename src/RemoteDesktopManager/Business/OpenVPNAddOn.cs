/*
 * Identifies the integrated OpenVPN add-on by a fixed id and a display name.
 */
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated OpenVPN VPN add-on.
    /// </summary>
    public class OpenVPNAddOn : IVPNAddOn
    {
        public const string ADDON_ID = "{69C193C8-E5D1-4DB3-A7A5-6A1EF9E17680}";

        /// <summary>
        /// Parsed again on each read, so every call gives an equal Guid.
        /// </summary>
        public Guid AddOnID => new Guid(ADDON_ID);

        public string Name => "OpenVPN";
    }
}
