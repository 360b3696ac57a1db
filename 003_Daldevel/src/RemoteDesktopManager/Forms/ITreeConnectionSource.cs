using Daldevel.RemoteDesktopManager.Client;

namespace Daldevel.RemoteDesktopManager.Forms
{
    public interface ITreeConnectionSource
    {
        IEnumerable<ITreeListNode> CurrentSelectedNodes { get; }
    }
}
