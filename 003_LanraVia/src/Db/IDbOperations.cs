using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// Opens, keeps and closes the databases: the standard databases, tile caches, the
    /// projections database and any other database file.
    /// </summary>
    public interface IDbOperations
    {
        /// <summary>
        /// The open databases.
        /// </summary>
        List<ViewModel> AllDbs { get; }

        /// <summary>
        /// The projections database (read-only).
        /// </summary>
        ViewModel ProjectionsDb { get; }

        /// <summary>
        /// Opens a database file (once: an open one is returned again); null when it cannot be
        /// opened.
        /// </summary>
        ViewModel OpenDatabase(string shortname, bool _readonly, eDatatypes datatype, bool saveonclose);

        /// <summary>
        /// The standard database of the kind, made with its tables when there is none.
        /// </summary>
        ViewModel StandardDb(DefaultDbs.DbType dbType);

        /// <summary>
        /// Puts the record into the standard database of the kind and into the table (made if
        /// missing).
        /// </summary>
        Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table);

        /// <summary>
        /// Puts the record into the table of the standard database and saves it.
        /// </summary>
        Task CreateAndInsert(IMarkEx markex, DefaultDbs.DbType dbtype, string tablename);

        /// <summary>
        /// The tile cache of the map, null when the map uses none.
        /// </summary>
        ViewModel GetTileCache(MapItem map);

        string GetTileCacheName(MapItem map);

        /// <summary>
        /// Saves the records into the database file and opens it read-only as a temporary
        /// database.
        /// </summary>
        ViewModel CreateSaveTempDb(string filename, List<IMarkEx> temp);

        /// <summary>
        /// The record of the UID, null with a message when it is not found.
        /// </summary>
        IMarkEx CreateFromUid(UID uidex, out string resultString);

        /// <summary>
        /// Deletes the database files and folders of the selection.
        /// </summary>
        bool DeleteDbs(Selection markexs);

        bool CopyDb(string filenameold, string filenamenew, bool overwrite);

        /// <summary>
        /// Closes the database files of the selection and sends it to the destination.
        /// </summary>
        Task Send(Selection selection, IExternalDataProvider dest);

        /// <summary>
        /// The waypoints of the standard tables (addresses) within the radius of the centre,
        /// nearest first, at most MaxResults of them (all with 0).
        /// </summary>
        Task<AddressSearchResult> SearchAddressAsync(BelviVo.Search.SearchOptions options, List<DefaultDbs.TableType> tables)
        {
            return Task.Run(() =>
            {
                var result = new AddressSearchResult();
                var found = tables.SelectMany(t => DefaultDbs.GetTable(t).GetMarks().OfType<Waypoint>())
                    .Select(w => (Waypoint: w, Meters: Geo.Calculations.CalcDistanceMeter(options.Center, w.Coordinate)))
                    .Where(x => x.Meters <= options.RadiusMeter).OrderBy(x => x.Meters).Select(x => x.Waypoint);
                result.Foundtems.AddRange(options.MaxResults > 0 ? found.Take(options.MaxResults) : found);
                return result;
            });
        }
    }
}
