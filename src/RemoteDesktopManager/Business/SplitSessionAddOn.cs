using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session add-on made of two parts: a descriptor that names it and a connector that tells
    /// how its sessions connect.
    /// </summary>
    public class SplitSessionAddOn : ISessionAddOn
    {
        public SplitSessionAddOn(ISessionAddOnDescriptor descriptor, ISessionAddOnConnector connector)
        {
            Descriptor = descriptor;
            Connector = connector;
        }

        /// <summary>
        /// The part that names the add-on.
        /// </summary>
        public ISessionAddOnDescriptor Descriptor { get; }

        /// <summary>
        /// The part that connects the add-on's sessions.
        /// </summary>
        public ISessionAddOnConnector Connector { get; }

        /// <summary>
        /// The descriptor's name.
        /// </summary>
        public string Name => Descriptor.Name;

        /// <summary>
        /// The descriptor's id.
        /// </summary>
        public Guid AddOnID => Descriptor.AddOnID;

        /// <summary>
        /// Whether the connector shows the session embedded.
        /// </summary>
        public bool SupportEmbedded => Connector.SupportEmbedded;

        /// <summary>
        /// Whether the connector runs the session in an external process.
        /// </summary>
        public bool SupportExternal => Connector.SupportExternal;
    }
}
