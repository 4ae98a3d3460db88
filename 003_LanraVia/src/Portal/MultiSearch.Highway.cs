using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Portal
{
    public partial class MultiSearch
    {
        /// <summary>
        /// The road at the position (the first mark the world portal finds there, within the
        /// radius in metres); null when none.
        /// </summary>
        public static async Task<IMark> SearchHighway(Coordinate position, int radiusMeter)
        {
            if (!Coordinate.IsCoordinateOk(position))
                return null;
            var job = new SearchJob(eSearchWhere.World)
            {
                Center = position,
                Key = "highway",
                PointsInArea = new LocationArea(position, radiusMeter),
                MaxResults = 1
            };
            var results = await AsyncSearchJob(job, null);
            return results.Marks.FirstOrDefault()?.Mark;
        }
    }
}
