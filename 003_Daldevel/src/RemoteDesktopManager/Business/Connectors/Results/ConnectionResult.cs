using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    public class ConnectionResult
    {
        public ConnectionResult(ConnectionType type, Connection connection, OpenConnectionMode mode, Process process, IBusinessSessionRecordingParameters p)
        {
        }
    }
}
