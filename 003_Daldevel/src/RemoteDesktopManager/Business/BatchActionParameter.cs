namespace Daldevel.RemoteDesktopManager.Business
{
    public class BatchActionParameter
    {
        public BatchActionParameter()
        {
        }
    }
}
