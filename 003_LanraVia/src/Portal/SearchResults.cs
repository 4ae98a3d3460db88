using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Portal
{
    /// <summary>
    /// What a search found: marks, or the address of a position, or the error.
    /// </summary>
    public class SearchResults
    {
        public List<IMarkEx> Marks { get; set; } = new List<IMarkEx>();

        public Address Address { get; set; }

        public string ErrorMessage { get; set; }

        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

        public bool HasResult => (Marks != null && Marks.Count > 0) || Address != null;

        /// <summary>
        /// True when the marks are sorted by distance to the search centre.
        /// </summary>
        public bool OrderByDist { get; set; }

        /// <summary>
        /// The Tag of the search job.
        /// </summary>
        public object Tag { get; set; }
    }
}
