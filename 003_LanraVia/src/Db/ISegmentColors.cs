using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Db
{
    /// <summary>
    /// A line coloured by the data of its points: the parts of one colour with their styles, and
    /// the colour of each point.
    /// </summary>
    public interface ISegmentColors
    {
        /// <summary>
        /// The parts of one colour; neighbouring parts share their boundary point.
        /// </summary>
        List<Segment> Segments { get; }

        /// <summary>
        /// The style of each part.
        /// </summary>
        List<SingleStyle> Styles { get; }

        /// <summary>
        /// The ARGB colour of the point of the index, counted through all lines.
        /// </summary>
        int GetColor1(int a_index);
    }
}
