namespace Daldevel.RemoteDesktopManager.Business
{
    public class BusinessSessionRecordingParameters
    {
        public static BusinessSessionRecordingParameters Get()
        {
            throw new NotImplementedException();
        }
    }
}
