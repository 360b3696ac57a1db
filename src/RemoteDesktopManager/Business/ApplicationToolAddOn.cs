using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An application tool brought by an add-on.
    /// </summary>
    public class ApplicationToolAddOn
    {
        public ApplicationToolAddOn(IApplicationToolAddOn addOn)
        {
            AddOn = addOn;
        }

        /// <summary>
        /// The add-on that brings the tool.
        /// </summary>
        public IApplicationToolAddOn AddOn { get; }

        /// <summary>
        /// Whether the tool comes from an installed add-on rather than the program itself.
        /// </summary>
        public bool IsAddOn { get; set; }
    }
}
