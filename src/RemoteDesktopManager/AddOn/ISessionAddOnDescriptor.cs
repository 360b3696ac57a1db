namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The part of a session add-on that names it.
    /// </summary>
    public interface ISessionAddOnDescriptor
    {
        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        Guid AddOnID { get; }

        /// <summary>
        /// The add-on's name.
        /// </summary>
        string Name { get; }
    }
}
