namespace Daldevel.RemoteDesktopManager.Client
{
    /// <summary>
    /// A tree node with what it shows: an int for the root, a folder's path, or an entry.
    /// </summary>
    public interface ITagNode
    {
        /// <summary>
        /// What the node shows.
        /// </summary>
        object Tag { get; }
    }
}
