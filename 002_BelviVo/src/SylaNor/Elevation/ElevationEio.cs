using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;

namespace SylaNor.Elevation
{
    /// <summary>
    /// Elevations from the active elevation model into marks.
    /// </summary>
    public static class ElevationEio
    {
        /// <summary>
        /// Gives the points, tracks and routes of the selection the elevations of the active
        /// model and writes the marks that got one; false when none was found.
        /// </summary>
        public static async Task<bool> GetElevationFillMarkAndThenWriteFile(Selection selection, ReportProgressDelegate reportProgress)
        {
            bool found = false;
            if (selection.IsIMarkPoints)
            {
                var coords = selection.Select(m => (m.Mark as IMarkPoint).Coordinate).ToArray();
                found = await DemTools.GetElevations(coords);
                for (int i = 0; i < coords.Length; i++)
                    (selection[i].Mark as IMarkPoint).Alt = coords[i].Altitude;
            }
            else
            {
                foreach (var m in selection.Where(m => m.Track != null))
                    found |= await DemTools.GetElevations(m.Track);
            }

            if (found)
                await selection.Save(true);
            reportProgress?.Invoke(found ? "" : DemTools.LastError(), found ? eReportStatus.OK : eReportStatus.Failed);
            return found;
        }
    }
}
