using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    public class AddOnVPNTypeDescriptor : VPNTypeDescriptor, IAddOnOptionalInfo
    {
        public bool IsIntegratedAddOn { get; set; }
        public Guid AddOnID { get; set; }
        public string Name { get; set; }
        public string SvgName { get; set; }
    }
}
