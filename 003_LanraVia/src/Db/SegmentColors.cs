using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Db
{
    /// <summary>
    /// Colours the line of a track or route by the data of its points when its style says so
    /// (UseColorFromSegments with the kind of data): altitude, speed, cadence, heart rate or the
    /// number of the line. The range of the values is cut into classes from blue to red.
    /// </summary>
    public static class SegmentColors
    {
        /// <summary>
        /// The colours of the classes, lowest first (ARGB).
        /// </summary>
        private static readonly int[] _palette = { unchecked((int)0xFF2040FF), unchecked((int)0xFF20C0FF), unchecked((int)0xFF20C040), unchecked((int)0xFFFFD020), unchecked((int)0xFFFF8020), unchecked((int)0xFFE02020) };

        private class Colors : ISegmentColors
        {
            public List<Segment> Segments { get; } = new List<Segment>();
            public List<SingleStyle> Styles { get; } = new List<SingleStyle>();
            public List<int> PointColors { get; } = new List<int>();

            public int GetColor1(int a_index)
            {
                return a_index >= 0 && a_index < PointColors.Count ? PointColors[a_index] : 0;
            }
        }

        /// <summary>
        /// The kind of data the style of the mark colours its line by; 0 for none.
        /// </summary>
        private static eFlagsStyle Kind(IMark a_mark)
        {
            var style = a_mark as IMarkStyle;
            if (!StyleExtensions.UseSegmentColor(style))
                return 0;
            var kinds = new[] { eFlagsStyle.FirstColorFromSegmentAlt, eFlagsStyle.FirstColorFromSegmentSpeedKmH, eFlagsStyle.FirstColorFromSegmentCadenz, eFlagsStyle.FirstColorFromSegmentHeartbeats, eFlagsStyle.FirstColorFromSegmentIndex };
            return kinds.FirstOrDefault(k => (style.Flagstyle & (int)k) != 0);
        }

        private static double Value(eFlagsStyle a_kind, IMarkPoint a_point, int a_line)
        {
            switch (a_kind)
            {
                case eFlagsStyle.FirstColorFromSegmentAlt:
                    return a_point.Alt;
                case eFlagsStyle.FirstColorFromSegmentSpeedKmH:
                    return a_point.Speed;
                case eFlagsStyle.FirstColorFromSegmentCadenz:
                    return (a_point as Trackpoint)?.StepsPerMinute ?? 0;
                case eFlagsStyle.FirstColorFromSegmentHeartbeats:
                    return (a_point as Trackpoint)?.HeartBeatsPerMinute ?? 0;
                default:
                    return a_line;
            }
        }

        /// <summary>
        /// The colours of the line, when the style of the mark colours it by its data and it has
        /// points; otherwise false and null.
        /// </summary>
        public static bool Create(IMark a_mark, Segments a_segments, bool a_vbo, ref ISegmentColors a_colors)
        {
            a_colors = null;
            var kind = Kind(a_mark);
            if (kind == 0 || a_segments == null || a_segments.CountPoints == 0)
                return false;
            var values = a_segments.SelectMany((s, line) => s.Select(p => Value(kind, p, line))).ToList();
            double min = values.Min(), max = values.Max();
            var colors = new Colors();
            foreach (var v in values)
                colors.PointColors.Add(_palette[Class(v, min, max)]);
            var line = a_mark.ToInnerLineStyle(1f);
            int index = 0;
            foreach (var segment in a_segments)
            {
                Segment part = null;
                int partColor = 0;
                for (int i = 0; i < segment.Count; i++, index++)
                {
                    int color = colors.PointColors[index];
                    if (part == null || color != partColor)
                    {
                        var next = new Segment();
                        if (part != null)
                            part.Add(segment[i]);
                        part = next;
                        partColor = color;
                        colors.Segments.Add(part);
                        colors.Styles.Add(new SingleStyle { Color = color, Size = line.Size, Flagstyle = SingleStyle.FlagLine, Draworder = line.Draworder });
                    }
                    part.Add(segment[i]);
                }
            }
            a_colors = colors;
            return true;
        }

        private static int Class(double a_value, double a_min, double a_max)
        {
            if (!(a_max > a_min))
                return 0;
            return Math.Min(_palette.Length - 1, (int)((a_value - a_min) / (a_max - a_min) * _palette.Length));
        }

        /// <summary>
        /// The value the line of the point is coloured by, with its unit; empty when it is not
        /// coloured.
        /// </summary>
        public static string GetTooltipValue(IMarkEx a_point)
        {
            var trackpoint = a_point as TrackpointEx;
            var kind = trackpoint?.Parent == null ? 0 : Kind(trackpoint.Parent.Mark);
            switch (kind)
            {
                case eFlagsStyle.FirstColorFromSegmentAlt:
                    return Units.ToStringAlt(trackpoint.Mark.Alt);
                case eFlagsStyle.FirstColorFromSegmentSpeedKmH:
                    return Units.ToStringSpeed(trackpoint.Mark.Speed);
                case eFlagsStyle.FirstColorFromSegmentCadenz:
                    return trackpoint.Mark.StepsPerMinute.ToString();
                case eFlagsStyle.FirstColorFromSegmentHeartbeats:
                    return trackpoint.Mark.HeartBeatsPerMinute.ToString();
                default:
                    return "";
            }
        }
    }
}
