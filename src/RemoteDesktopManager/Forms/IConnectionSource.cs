using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// A view of the entries of one engine.
    /// </summary>
    public interface IConnectionSource
    {
        /// <summary>
        /// The entries it shows now.
        /// </summary>
        IEnumerable<Connection> CurrentConnections { get; }
    }
}
