namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The running application.
    /// </summary>
    public static class ApplicationManager
    {
        /// <summary>
        /// The descriptor of the running application, set by the start.
        /// </summary>
        public static ApplicationDescriptor Descriptor { get; set; }
    }
}
