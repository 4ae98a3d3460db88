using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;

namespace SylaNor.Maps.World.Draw
{
    /// <summary>
    /// The tool while none is chosen: it is never active and uses no mouse event.
    /// </summary>
    public class NotDrawing : IDrawInMap
    {
        public bool IsActive
        {
            get { return false; }
            set { }
        }

        public string CursorName => null;

        public bool CanUsePoint => false;

        public string UsePointCommandLabel => null;

        public Task<bool> HandleMouseAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            return Task.FromResult(false);
        }
    }
}
