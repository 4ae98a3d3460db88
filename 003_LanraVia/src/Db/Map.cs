using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Db
{
    /// <summary>
    /// The user's own locations shown in the map: the waypoints of the standard table of
    /// locations.
    /// </summary>
    public class Map
    {
        private readonly Categorie _table;

        private Map(Categorie a_table)
        {
            _table = a_table;
        }

        public static Map Current => new Map(DefaultDbs.GetTable(DefaultDbs.TableType.MyLocations));

        public List<Waypoint> Locations => _table.GetMarks().OfType<Waypoint>().ToList();
    }
}
