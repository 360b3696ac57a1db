using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes the session type that a session add-on brings; its sub type is the add-on's id.
    /// </summary>
    public class AddOnConnectionTypeDescriptor : ConnectionTypeDescriptor, IAddOnOptionalInfo
    {
        public AddOnConnectionTypeDescriptor(ISessionAddOn addOn, bool isAddOn)
        {
            AddOn = addOn;
            IsAddOn = isAddOn;
            ConnectionType = ConnectionType.AddOn;
            SubType = addOn.AddOnID.ToString();
            Name = addOn.Name;
        }

        /// <summary>
        /// The add-on that brings the type.
        /// </summary>
        public ISessionAddOn AddOn { get; }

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
