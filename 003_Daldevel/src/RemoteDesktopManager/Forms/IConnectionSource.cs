using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Forms
{
    public interface IConnectionSource
    {
        IEnumerable<Connection> CurrentConnections { get; }
    }
}
