using LanraVia.Maps.Projection;

namespace LanraVia.Db
{
    /// <summary>
    /// The projection of a picture that is not calibrated: its pixels are taken as they are
    /// (x as longitude, y as latitude).
    /// </summary>
    public class Trivial : SimpleLatLon
    {
        public Trivial()
        {
            Id = "trivial";
        }
    }
}
