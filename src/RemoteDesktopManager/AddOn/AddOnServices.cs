namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Holds the services that the program offers to its add-ons.
    /// </summary>
    public static class AddOnServices
    {
        /// <summary>
        /// The program's services, set once at start.
        /// </summary>
        public static IAddOnServices Services { get; private set; }

        /// <summary>
        /// Gives the add-ons the program's services.
        /// </summary>
        public static void Init(IAddOnServices services)
        {
            Services = services;
        }
    }
}
