using Daldevel.Rpc.Rpc;

namespace Daldevel.RemoteDesktopManager.Client
{
    public interface ITreeListNode
    {
        ITreeListNode ParentNode { get; }
    }
}
