using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AddOnConnectionTypeDescriptor : ConnectionTypeDescriptor, IAddOnOptionalInfo
    {
        public bool IsIntegratedAddOn { get; set; }
        public Guid AddOnID { get; set; }
        public string SvgName { get; set; }
    }
}
