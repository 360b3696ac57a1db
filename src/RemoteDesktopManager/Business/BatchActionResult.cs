namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a batch action did to one entry.
    /// </summary>
    public class BatchActionResult
    {
        /// <summary>
        /// Done, failed with an error, or not done for this entry.
        /// </summary>
        public BatchActionResultStatus Status { get; set; }

        /// <summary>
        /// Why it was not done, if it was not.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The entry's id.
        /// </summary>
        public Guid ConnectionId { get; set; }
    }
}
