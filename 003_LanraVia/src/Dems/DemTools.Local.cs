using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Dems
{
    public static partial class DemTools
    {
        static IDemReader _activeReader;

        /// <summary>
        /// The elevation models on this computer.
        /// </summary>
        public static List<LocalDem> LocalDems { get; set; }

        /// <summary>
        /// The model points get their elevation from; null for none.
        /// </summary>
        public static LocalDem ActiveDem => LocalDems?.FirstOrDefault(d => d.Active);

        public static void SetActive(LocalDem dem)
        {
            if (LocalDems != null)
                foreach (var d in LocalDems)
                    d.Active = d == dem;
            _activeReader?.Dispose();
            _activeReader = dem == null ? null : CreateDemReader(dem.Url);
        }

        public static bool IsDem(IMark mark)
        {
            return mark is MapItem map && IsDem(map.Url);
        }

        static IDemReader ActiveReader()
        {
            if (_activeReader == null && ActiveDem != null)
                _activeReader = CreateDemReader(ActiveDem.Url);
            if (_activeReader == null)
                _lastError = "No elevation model is active";
            return _activeReader;
        }

        static bool Lookup(double lat, double lon, out double alt)
        {
            alt = GetSingleAlt(new Coordinate(lat, lon), true, ActiveReader(), out bool found);
            return found;
        }

        /// <summary>
        /// Gives the coordinate the elevation of the active model; false outside it.
        /// </summary>
        public static Task<bool> GetElevation(Coordinate c)
        {
            bool found = Lookup(c.Latitude, c.Longitude, out double alt);
            if (found)
                c.Altitude = alt;
            return Task.FromResult(found);
        }

        public static async Task GetElevationIfZero(Coordinate c)
        {
            if (c != null && c.Altitude == 0)
                await GetElevation(c);
        }

        public static Task GetElevationIfZero(IMark mark)
        {
            if (mark is IMarkPoint p && p.Alt == 0 && Lookup(p.Lat, p.Lon, out double alt))
                p.Alt = alt;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives the coordinates the elevations of the active model; false when none was found.
        /// </summary>
        public static async Task<bool> GetElevations(Coordinate[] coordinates)
        {
            bool any = false;
            foreach (var c in coordinates)
                any |= await GetElevation(c);
            return any;
        }

        public static Task<bool> GetElevations(Segments track)
        {
            bool any = false;
            foreach (var p in track.SelectMany(s => s))
            {
                if (Lookup(p.Lat, p.Lon, out double alt))
                {
                    p.Alt = alt;
                    any = true;
                }
            }
            return Task.FromResult(any);
        }
    }
}
