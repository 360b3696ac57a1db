namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The session recording parameters of the program.
    /// </summary>
    public interface IBusinessSessionRecordingParameters
    {
    }
}
