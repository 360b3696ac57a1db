using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// Describes the VPN type that a VPN add-on brings.
    /// </summary>
    public class AddOnVPNTypeDescriptor : VPNTypeDescriptor, IAddOnOptionalInfo
    {
        public AddOnVPNTypeDescriptor(IVPNAddOn addOn, bool isAddOn)
        {
            AddOn = addOn;
            IsAddOn = isAddOn;
            Name = addOn.Name;
        }

        /// <summary>
        /// The add-on that brings the type.
        /// </summary>
        public IVPNAddOn AddOn { get; }

        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        public Guid AddOnID => AddOn.AddOnID;

        /// <summary>
        /// Whether the type comes from an installed add-on rather than the program itself.
        /// </summary>
        public bool IsAddOn { get; }

        /// <summary>
        /// Whether the add-on is part of the program.
        /// </summary>
        public bool IsIntegratedAddOn { get; set; }

        /// <summary>
        /// The name of the type's SVG image; none.
        /// </summary>
        public string SvgName => null;
    }
}
