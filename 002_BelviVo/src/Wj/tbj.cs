using System.Threading;
using LanraVia.Geo;

namespace Wj
{
    /// <summary>
    /// One tile render job: the tile area, its cancellation, whether it is done or rendering,
    /// and the rendered image.
    /// </summary>
    public class tbj
    {
        private LocationArea _area;
        private CancellationTokenSource _cancellation;
        private bool _done;

        public bool Busy { get; set; }

        public ABj Image { get; set; }

        public LocationArea AEW()
        {
            return _area;
        }

        public void XEe(LocationArea area)
        {
            _area = area;
        }

        public CancellationTokenSource zC5()
        {
            return _cancellation;
        }

        public void rCd(CancellationTokenSource cancellation)
        {
            _cancellation = cancellation;
        }

        public bool gCl()
        {
            return _done;
        }

        public void iCQ(bool done)
        {
            _done = done;
        }
    }
}
