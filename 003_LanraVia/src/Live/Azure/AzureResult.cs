namespace LanraVia.Live.Azure
{
    /// <summary>
    /// The answer of the sharing service to an upload.
    /// </summary>
    public class AzureResult
    {
        /// <summary>
        /// The id the service gave a new record; empty when none was made.
        /// </summary>
        public string NewRecordId { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// The upload is over (Ok or not); otherwise Status tells how far it is.
        /// </summary>
        public bool Done { get; set; }

        public bool Ok { get; set; }
    }
}
