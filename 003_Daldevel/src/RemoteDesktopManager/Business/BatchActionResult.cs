namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a batch action did to one entry.
    /// </summary>
    public class BatchActionResult
    {
        public BatchActionResultStatus Status { get; set; }

        public string Message { get; set; }

        public Guid ConnectionId { get; set; }
    }
}
