namespace Daldevel.RemoteDesktopManager.Business
{
    public class BatchActionResults
    {
    }
}
