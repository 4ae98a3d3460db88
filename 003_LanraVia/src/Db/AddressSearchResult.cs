using System.Collections.Generic;

namespace LanraVia.Db
{
    /// <summary>
    /// The addresses found near a place, nearest first.
    /// </summary>
    public class AddressSearchResult
    {
        public List<Waypoint> Foundtems { get; } = new List<Waypoint>();

        public bool HasResult => Foundtems.Count > 0;
    }
}
