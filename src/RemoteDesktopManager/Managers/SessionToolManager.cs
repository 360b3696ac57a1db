using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Knows the session tools that the add-ons bring.
    /// </summary>
    public static class SessionToolManager
    {
        private static readonly List<ISessionToolAddOn> addOns = new List<ISessionToolAddOn>();

        /// <summary>
        /// The registered session tool add-ons.
        /// </summary>
        public static ISessionToolAddOn[] AddOns => addOns.ToArray();

        /// <summary>
        /// Registers a session tool add-on.
        /// </summary>
        public static void RegisterAddOn(ISessionToolAddOn addOn)
        {
            addOns.Add(addOn);
        }
    }
}
