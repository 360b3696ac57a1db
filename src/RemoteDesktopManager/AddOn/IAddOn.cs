namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on: its name and fixed id.
    /// </summary>
    public interface IAddOn
    {
        /// <summary>
        /// The add-on's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        Guid AddOnID { get; }
    }
}
