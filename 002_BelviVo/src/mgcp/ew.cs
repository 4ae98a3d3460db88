using System;

namespace mgcp
{
    /// <summary>
    /// The lambdas of the account panel's serial list; bwb is the one instance they run on.
    /// </summary>
    public class ew
    {
        public static readonly ew bwb = new ew();

        /// <summary>
        /// One serial entry as the key/value pair sent to the account.
        /// </summary>
        public Tuple<string, string> bwl(Tuple<string, string> entry)
        {
            return Tuple.Create(entry.Item1, entry.Item2);
        }
    }
}
