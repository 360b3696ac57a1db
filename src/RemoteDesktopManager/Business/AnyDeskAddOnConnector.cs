using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated AnyDesk session add-on: its sessions run in the external AnyDesk client.
    /// </summary>
    public class AnyDeskAddOnConnector : ISessionAddOnConnector
    {
        /// <summary>
        /// AnyDesk does not show embedded.
        /// </summary>
        public bool SupportEmbedded => false;

        /// <summary>
        /// AnyDesk runs in its own process.
        /// </summary>
        public bool SupportExternal => true;
    }
}
