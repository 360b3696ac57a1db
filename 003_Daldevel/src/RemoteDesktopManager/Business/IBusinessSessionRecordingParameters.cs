namespace Daldevel.RemoteDesktopManager.Business
{
    public interface IBusinessSessionRecordingParameters
    {
    }
}
