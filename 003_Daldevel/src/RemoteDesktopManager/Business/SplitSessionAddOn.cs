using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SplitSessionAddOn : ISessionAddOn
    {
        public SplitSessionAddOn(ISessionAddOnDescriptor d, ISessionAddOnConnector c)
        {
        }
        public string Name { get; set; }
        public Guid AddOnID { get; set; }
        public bool SupportEmbedded { get; set; }
        public bool SupportExternal { get; set; }
    }
}
