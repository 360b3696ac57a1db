namespace Daldevel.Net
{
    /// <summary>
    /// The answer to a download made only if the file changed since a date.
    /// </summary>
    public class ModifiedSinceResponse
    {
        /// <summary>
        /// Whether the file changed since the date given; when not, no data came.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// The file's content, when it changed.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// The date the server gives for the file's last change, in UTC.
        /// </summary>
        public DateTime? LastModifiedUtc { get; set; }
    }
}
