using System.Runtime.CompilerServices;
using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// The distance and direction from a place (the centre of a search) to a record.
    /// </summary>
    public class MarkVector
    {
        private static readonly ConditionalWeakTable<IMarkEx, MarkVector> _vectors = new ConditionalWeakTable<IMarkEx, MarkVector>();

        public MarkVector(Coordinate a_from, Coordinate a_to)
        {
            Distance = Calculations.CalcDistanceMeter(a_from, a_to);
            Course = Calculations.CalcCourse(a_from, a_to);
        }

        /// <summary>
        /// Meters.
        /// </summary>
        public double Distance { get; }

        /// <summary>
        /// Degrees from north.
        /// </summary>
        public double Course { get; }

        /// <summary>
        /// Distance and direction as the user reads them.
        /// </summary>
        public string Info => Units.ToStringDistCourse(Distance, Course, true);

        internal static MarkVector Of(IMarkEx a_markex)
        {
            return _vectors.TryGetValue(a_markex, out MarkVector vector) ? vector : null;
        }

        internal static void Set(IMarkEx a_markex, MarkVector a_vector)
        {
            _vectors.AddOrUpdate(a_markex, a_vector);
        }
    }
}
