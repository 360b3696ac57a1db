namespace Daldevel.RemoteDesktopManager.Client
{
    /// <summary>
    /// A node of a connection tree.
    /// </summary>
    public interface ITreeListNode
    {
        /// <summary>
        /// The node above this one; null for the root.
        /// </summary>
        ITreeListNode ParentNode { get; }
    }
}
