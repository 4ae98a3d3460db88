using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// Guidance along a calculated route: a new position updates the navigation status.
    /// </summary>
    public interface IDirections
    {
        void NewLocation(Coordinate a_location);
    }
}
