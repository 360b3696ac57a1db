using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AddOnInfo
    {
        public Guid AddOnID { get; set; }
        public string Name { get; set; }
        public AddOnInfo.AddOnType Type { get; set; }
        public string LanguageID { get; set; }
        public DateTime LastVersionDate { get; set; }
        public bool IsIntegrated { get; set; }
        public string BinairiesUrl { get; set; }
        public string Author { get; set; }
        public string SvgName { get; set; }
        public AddOnInfo()
        {
        }
        public enum AddOnType
        {
            VpnAddOn,
            SessionToolAddOn,
        }
    }
}
