using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Search;

namespace LanraVia.Portal
{
    /// <summary>
    /// Runs searches on the portals the program registers (Portals), one or several at once.
    /// </summary>
    public partial class MultiSearch
    {
        /// <summary>
        /// The portals by the source they serve.
        /// </summary>
        public static Dictionary<eSearchWhere, IOnlinePortal> Portals { get; } = new Dictionary<eSearchWhere, IOnlinePortal>();

        readonly List<SearchJob> _jobs = new List<SearchJob>();

        /// <summary>
        /// Adds a search for the text on the portal of the source.
        /// </summary>
        public void AddPortalSearch(eSearchWhere where, string phrase)
        {
            _jobs.Add(new SearchJob(where) { Phrase = phrase });
        }

        /// <summary>
        /// Runs the added searches (all portals at once) and joins their marks; with
        /// maxResults above 0 at most that many.
        /// </summary>
        public async Task<SearchResults> Search(int maxResults, SearchParameter parameter, CancellationToken cancellationToken)
        {
            foreach (var job in _jobs)
                job.MaxResults = (uint)Math.Max(0, maxResults);
            var results = await Task.WhenAll(_jobs.Select(j => AsyncSearchJob(j, null)));
            cancellationToken.ThrowIfCancellationRequested();

            var joined = new SearchResults();
            foreach (var r in results)
            {
                joined.Marks.AddRange(r.Marks);
                if (r.HasError)
                    joined.ErrorMessage = string.IsNullOrEmpty(joined.ErrorMessage) ? r.ErrorMessage : joined.ErrorMessage + "\n" + r.ErrorMessage;
                joined.Address = joined.Address ?? r.Address;
            }
            if (maxResults > 0 && joined.Marks.Count > maxResults)
                joined.Marks = joined.Marks.Take(maxResults).ToList();
            return joined;
        }

        /// <summary>
        /// Runs one job on the portal of its source; failures come back as ErrorMessage.
        /// </summary>
        public static async Task<SearchResults> AsyncSearchJob(SearchJob job, ReportProgressDelegate reportprogress)
        {
            if (!Portals.TryGetValue(job.Where, out IOnlinePortal portal) || portal == null)
                return new SearchResults { ErrorMessage = "No portal for " + job.Where, Tag = job.Tag };
            try
            {
                var results = await portal.Search(job) ?? new SearchResults();
                results.Tag = job.Tag;
                if (results.HasError)
                    reportprogress?.Invoke(results.ErrorMessage, eReportStatus.Error, 0);
                return results;
            }
            catch (Exception ex)
            {
                reportprogress?.Invoke(ex.Message, eReportStatus.Error, 0);
                return new SearchResults { ErrorMessage = ex.Message, Tag = job.Tag };
            }
        }

        /// <summary>
        /// The address at the position, looked up on the world portal; null when none is found.
        /// </summary>
        public static async Task<Address> SearchAddress(Coordinate position, int resultCount, ReportProgressDelegate reportprogress)
        {
            if (!Coordinate.IsCoordinateOk(position))
                return null;
            var results = await AsyncSearchJob(new SearchJob(eSearchWhere.World) { Center = position, MaxResults = (uint)Math.Max(0, resultCount) }, reportprogress);
            return results.Address;
        }
    }
}
