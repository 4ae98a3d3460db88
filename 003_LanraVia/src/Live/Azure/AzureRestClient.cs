using System;
using System.Threading.Tasks;
using LanraVia.Geo;

namespace LanraVia.Live.Azure
{
    /// <summary>
    /// The client of the service the own position is shared over. Its protocol is not part of
    /// the code, so an upload is answered as not supported.
    /// </summary>
    public class AzureRestClient
    {
        public Task ShareMyLocation(string a_uid, Coordinate a_location, string a_id, string a_keys, Action<AzureResult> a_report, string a_message)
        {
            a_report?.Invoke(new AzureResult { Done = true, Ok = false, Status = new NotSupportedException().Message });
            return Task.CompletedTask;
        }
    }
}
