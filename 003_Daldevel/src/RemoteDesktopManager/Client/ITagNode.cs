using Daldevel.Rpc.Rpc;

namespace Daldevel.RemoteDesktopManager.Client
{
    public interface ITagNode
    {
        object Tag { get; }
    }
}
