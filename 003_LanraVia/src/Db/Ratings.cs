using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Db
{
    /// <summary>
    /// Ratings of records: 0 to 5 stars. A search text of stars (with an optional comparison
    /// before them, ">=" when none) filters by rating.
    /// </summary>
    public static class Ratings
    {
        public const string blackstar = "\u2605";
        public const string whitestar = "\u2606";

        /// <summary>
        /// The rating filters offered: at least one to five stars.
        /// </summary>
        public static List<string> FilterRatings => Enumerable.Range(1, 5).Select(n => string.Concat(Enumerable.Repeat(blackstar, n))).ToList();

        /// <summary>
        /// The search text is a rating filter: a_rating the number of stars, a_op the comparison.
        /// </summary>
        public static bool IsRatingFilter(string a_filter, out int a_rating, out string a_op)
        {
            a_rating = 0;
            a_op = ">=";
            string text = (a_filter ?? "").Trim();
            foreach (string op in new[] { ">=", "<=", "=", "<", ">" })
            {
                if (text.StartsWith(op))
                {
                    a_op = op;
                    text = text.Substring(op.Length).Trim();
                    break;
                }
            }
            if (text.Length == 0 || text.Any(c => c.ToString() != blackstar))
                return false;
            a_rating = text.Length;
            return true;
        }
    }
}
