namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// What a registered add-on tells of itself for its add-on info.
    /// </summary>
    public interface IAddOnOptionalInfo
    {
        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        Guid AddOnID { get; }

        /// <summary>
        /// The add-on's name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The name of the add-on's SVG image.
        /// </summary>
        string SvgName { get; }
    }
}
