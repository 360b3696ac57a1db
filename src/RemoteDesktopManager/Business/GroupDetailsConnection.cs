namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a folder entry.
    /// </summary>
    public class GroupDetailsConnection
    {
        /// <summary>
        /// The folder holds credentials only.
        /// </summary>
        public bool IsCredendialOnly { get; set; }

        /// <summary>
        /// The folder holds session tools only.
        /// </summary>
        public bool IsSessionToolOnly { get; set; }
    }
}
