using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Knows the session types: one per built-in connection type, and one per registered session
    /// add-on.
    /// </summary>
    public static class ConnectionTypeManager
    {
        private static readonly List<ConnectionTypeDescriptor> descriptors = Enum.GetValues<ConnectionType>()
            .Where(t => t != ConnectionType.AddOn)
            .Select(t => new ConnectionTypeDescriptor { ConnectionType = t, Name = t.ToString() })
            .ToList();

        /// <summary>
        /// Every known session type.
        /// </summary>
        public static ConnectionTypeDescriptor[] Descriptors => descriptors.ToArray();

        /// <summary>
        /// Registers the session type of an add-on; an add-on already registered keeps its type.
        /// </summary>
        public static AddOnConnectionTypeDescriptor RegisterAddOn(ISessionAddOn addOn, bool isAddOn)
        {
            var descriptor = descriptors.OfType<AddOnConnectionTypeDescriptor>().FirstOrDefault(d => d.AddOnID == addOn.AddOnID);
            if (descriptor == null)
            {
                descriptor = new AddOnConnectionTypeDescriptor(addOn, isAddOn);
                descriptors.Add(descriptor);
            }

            return descriptor;
        }

        /// <summary>
        /// The type of an entry: the add-on whose id is the entry's sub type, otherwise the built-in
        /// type; null for an add-on entry whose add-on is not registered.
        /// </summary>
        public static ConnectionTypeDescriptor Find(Connection connection)
        {
            if (Guid.TryParse(connection.ConnectionSubType, out var addOnID))
            {
                var descriptor = descriptors.OfType<AddOnConnectionTypeDescriptor>().FirstOrDefault(d => d.AddOnID == addOnID);
                if (descriptor != null)
                {
                    return descriptor;
                }
            }

            return descriptors.FirstOrDefault(d => d.ConnectionType == connection.ConnectionType && d is not AddOnConnectionTypeDescriptor);
        }
    }
}
