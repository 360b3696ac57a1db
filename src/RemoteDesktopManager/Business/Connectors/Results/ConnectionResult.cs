using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// What opening an entry gave: the entry, how it was opened and the process it started.
    /// </summary>
    public class ConnectionResult
    {
        public ConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process, IBusinessSessionRecordingParameters recordingParameters)
        {
            ConnectionType = connectionType;
            Connection = connection;
            OpenConnectionMode = openConnectionMode;
            Process = process;
            RecordingParameters = recordingParameters;
        }

        /// <summary>
        /// The type of the session opened.
        /// </summary>
        public ConnectionType ConnectionType { get; }

        /// <summary>
        /// The entry opened.
        /// </summary>
        public Connection Connection { get; }

        /// <summary>
        /// How the entry was opened.
        /// </summary>
        public OpenConnectionMode OpenConnectionMode { get; }

        /// <summary>
        /// The process started for the session.
        /// </summary>
        public Process Process { get; }

        /// <summary>
        /// The session recording parameters in force.
        /// </summary>
        public IBusinessSessionRecordingParameters RecordingParameters { get; }
    }
}
