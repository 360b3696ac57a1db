using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The integrated AnyDesk session add-on: its name and fixed id.
    /// </summary>
    public class AnyDeskAddOnDescriptor : ISessionAddOnDescriptor
    {
        public const string ADDON_ID = "{61A4DDF1-A721-41A0-85A3-D3F6257E20A1}";

        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        public Guid AddOnID => new Guid(ADDON_ID);

        /// <summary>
        /// The add-on's name.
        /// </summary>
        public string Name => "AnyDesk";
    }
}
