using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a session type: the connection type, and for an add-on type its sub type.
    /// </summary>
    public class ConnectionTypeDescriptor
    {
        /// <summary>
        /// The connection type described.
        /// </summary>
        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// The sub type that an entry of this type holds; none for a built-in type.
        /// </summary>
        public string SubType { get; set; }

        /// <summary>
        /// The type's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The add-ons that an entry of this type needs and that are missing: none, since the
        /// type is known.
        /// </summary>
        public virtual string[] GetMissingAddOnID(Connection connection)
        {
            return ArrayUtils.Empty;
        }
    }
}
