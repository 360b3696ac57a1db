namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that brings an application tool.
    /// </summary>
    public interface IApplicationToolAddOn
    {
        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        Guid AddOnID { get; }
    }
}
