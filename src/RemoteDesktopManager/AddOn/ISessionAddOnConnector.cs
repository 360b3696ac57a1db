namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The part of a session add-on that tells how its sessions connect.
    /// </summary>
    public interface ISessionAddOnConnector
    {
        /// <summary>
        /// Whether the session shows embedded in the main window.
        /// </summary>
        bool SupportEmbedded { get; }

        /// <summary>
        /// Whether the session runs in an external process.
        /// </summary>
        bool SupportExternal { get; }
    }
}
