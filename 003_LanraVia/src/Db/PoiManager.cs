namespace LanraVia.Db
{
    /// <summary>
    /// POI layers: maps whose records are points of interest, kept in a database of their own.
    /// </summary>
    public static partial class PoiManager
    {
        /// <summary>
        /// The mark is a POI layer (local or online).
        /// </summary>
        public static bool IsPoi(IMark a_mark)
        {
            return a_mark is MapItem map && (map.IsPoiLayer || map.IsOnlinePoiLayer);
        }

        /// <summary>
        /// The database of a POI layer, made when it does not exist.
        /// </summary>
        public static ViewModel GetOrCreatePoiDb(string a_database)
        {
            return DefaultTables.DbOperations?.OpenDatabase(a_database, false, EnumsConsts.eDatatypes.Poi, true);
        }
    }
}
