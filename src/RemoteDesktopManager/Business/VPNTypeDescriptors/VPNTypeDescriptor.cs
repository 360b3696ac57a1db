namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// Describes a VPN type.
    /// </summary>
    public class VPNTypeDescriptor
    {
        /// <summary>
        /// The type's name.
        /// </summary>
        public string Name { get; set; }
    }
}
