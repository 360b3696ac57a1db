using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ApplicationToolAddOn
    {
        public ApplicationToolAddOn(IApplicationToolAddOn addOn)
        {
        }
        public bool IsAddOn { get; set; }
    }
}
