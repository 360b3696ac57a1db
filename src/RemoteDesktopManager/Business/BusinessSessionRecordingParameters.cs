namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The session recording parameters of the program.
    /// </summary>
    public class BusinessSessionRecordingParameters : IBusinessSessionRecordingParameters
    {
        /// <summary>
        /// The parameters in force.
        /// </summary>
        public static BusinessSessionRecordingParameters Get()
        {
            return new BusinessSessionRecordingParameters();
        }
    }
}
