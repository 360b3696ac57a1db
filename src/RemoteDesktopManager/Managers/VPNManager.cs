using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Knows the VPN types that the registered VPN add-ons bring.
    /// </summary>
    public static class VPNManager
    {
        private static readonly List<VPNTypeDescriptor> descriptors = new List<VPNTypeDescriptor>();

        /// <summary>
        /// Every known VPN type.
        /// </summary>
        public static VPNTypeDescriptor[] Descriptors => descriptors.ToArray();

        /// <summary>
        /// Registers the VPN type of an add-on; an add-on already registered keeps its type.
        /// </summary>
        public static AddOnVPNTypeDescriptor RegisterAddOn(IVPNAddOn addOn, bool isAddOn)
        {
            var descriptor = descriptors.OfType<AddOnVPNTypeDescriptor>().FirstOrDefault(d => d.AddOnID == addOn.AddOnID);
            if (descriptor == null)
            {
                descriptor = new AddOnVPNTypeDescriptor(addOn, isAddOn);
                descriptors.Add(descriptor);
            }

            return descriptor;
        }
    }
}
