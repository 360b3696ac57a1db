namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The results of one batch action over the selected entries.
    /// </summary>
    public class BatchActionResults : List<BatchActionResult>
    {
    }
}
