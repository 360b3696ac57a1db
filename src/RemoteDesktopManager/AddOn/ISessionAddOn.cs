namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that brings a session type.
    /// </summary>
    public interface ISessionAddOn : IAddOn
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
