using Daldevel.RemoteDesktopManager.Client;

namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// A connection tree.
    /// </summary>
    public interface ITreeConnectionSource
    {
        /// <summary>
        /// The nodes the user selected.
        /// </summary>
        IEnumerable<ITreeListNode> CurrentSelectedNodes { get; }
    }
}
