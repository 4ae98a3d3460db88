using LanraVia.Geo;

namespace SylaNor.Maps.World.Draw
{
    public partial class DrawManager
    {
        public bool Hidden { get; set; }

        public bool IsMouseOver { get; set; }

        /// <summary>
        /// Moves the map and its cursor to a coordinate entered by the user.
        /// </summary>
        public void SetFocus(Coordinate coo)
        {
            if (!Coordinate.IsCoordinateOk(coo))
                return;
            _mapControl.GeoCursor = coo;
            _mapControl.Center = coo;
        }
    }
}
