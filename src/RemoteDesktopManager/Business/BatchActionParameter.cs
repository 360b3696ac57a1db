namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user chose for a batch action before it runs; the actions here need nothing.
    /// </summary>
    public class BatchActionParameter
    {
    }
}
