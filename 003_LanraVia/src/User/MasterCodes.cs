namespace LanraVia.User
{
    /// <summary>
    /// The master code exchange with the server: the data sent and the last answer.
    /// </summary>
    public class MasterCodes
    {
        public class MasterResponseData
        {
            public bool result { get; set; }

            public string mastercode { get; set; }

            public string datacheck { get; set; }

            public bool checkforupdates { get; set; }
        }

        /// <summary>
        /// The last answer of the server; null before the first.
        /// </summary>
        public static MasterResponseData ResponseData { get; set; }
    }
}
