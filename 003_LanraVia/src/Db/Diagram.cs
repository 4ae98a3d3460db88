using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Xy;

namespace LanraVia.Db
{
    /// <summary>
    /// Places the points of diagram curves in the graph: the value of a point on x (distance,
    /// duration, time of day or date) and on y (altitude, speed, climb, heart rate, cadence or
    /// the plain value of its Pos) is scaled from the range of the curve to the pixels of the
    /// graph (without the axes: a_widthY wide, a_heightX high); y counts upwards from the x axis.
    /// </summary>
    public class Diagram
    {
        private readonly float _widthGraph;
        private readonly int _heightGraph;
        private readonly Dictionary<Curve, Values> _values = new Dictionary<Curve, Values>();

        public Diagram(int a_widthY, float a_widthGraph, int a_heightGraph, int a_heightX)
        {
            _widthGraph = a_widthGraph;
            _heightGraph = a_heightGraph;
        }

        /// <summary>
        /// A label of an axis: its text at a pixel of the axis, or the title of the axis.
        /// </summary>
        public class AxisLabel
        {
            public double UIPos { get; set; }
            public string Label { get; set; }
            public bool IsDescription { get; set; }
        }

        private class Values
        {
            public double[] X;
            public double[] Y;
            public double MinX, MaxX, MinY, MaxY;
        }

        private Values Of(Curve a_curve)
        {
            if (_values.TryGetValue(a_curve, out Values v))
                return v;
            var points = a_curve.Points;
            v = new Values { X = new double[points.Count], Y = new double[points.Count] };
            double up = 0, down = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                if (i > 0)
                {
                    double d = p.Alt - points[i - 1].Alt;
                    if (d > 0)
                        up += d;
                    else
                        down -= d;
                }
                v.X[i] = ValueX(a_curve.ModeX, p);
                v.Y[i] = ValueY(a_curve.ModeY, p, up, down);
            }
            v.MinX = points.Count > 0 ? v.X.Min() : 0;
            v.MaxX = points.Count > 0 ? v.X.Max() : 0;
            v.MinY = points.Count > 0 ? v.Y.Min() : 0;
            v.MaxY = points.Count > 0 ? v.Y.Max() : 0;
            if (a_curve.YStart0)
            {
                v.MinY = Math.Min(0, v.MinY);
                v.MaxY = Math.Max(0, v.MaxY);
            }
            _values[a_curve] = v;
            return v;
        }

        private static double ValueX(XAxisMode a_mode, IMarkPoint a_point)
        {
            switch (a_mode)
            {
                case XAxisMode.Duration:
                    return a_point.TotalSeconds;
                case XAxisMode.Time:
                    return a_point.Datetime.ToLocalTime().TimeOfDay.TotalSeconds;
                case XAxisMode.DateTime:
                    return (a_point.Datetime - DateTime.MinValue).TotalSeconds;
                default:
                    return a_point.TotalMeters;
            }
        }

        private static double ValueY(YAxisMode a_mode, IMarkPoint a_point, double a_up, double a_down)
        {
            switch (a_mode)
            {
                case YAxisMode.Speed:
                    return a_point.Speed;
                case YAxisMode.CumAltsUp:
                    return a_up;
                case YAxisMode.CumAltsDown:
                    return a_down;
                case YAxisMode.Heartrate:
                    return (a_point as Trackpoint)?.HeartBeatsPerMinute ?? 0;
                case YAxisMode.Cadence:
                    return (a_point as Trackpoint)?.StepsPerMinute ?? 0;
                case YAxisMode.Scale:
                    return a_point.Pos;
                default:
                    return a_point.Alt;
            }
        }

        private static double Scale(double a_value, double a_min, double a_max, double a_pixels)
        {
            return a_max > a_min ? (a_value - a_min) / (a_max - a_min) * a_pixels : 0;
        }

        private double UiX(Values a_v, double a_x) => Scale(a_x, a_v.MinX, a_v.MaxX, _widthGraph);

        private double UiY(Values a_v, double a_y) => Scale(a_y, a_v.MinY, a_v.MaxY, _heightGraph);

        /// <summary>
        /// The curve in pixels of the graph: longitude is x, latitude is y.
        /// </summary>
        public Segments GetCurveSegments(Curve a_curve)
        {
            var v = Of(a_curve);
            var segment = new Segment();
            for (int i = 0; i < v.X.Length; i++)
                segment.Add(new Trackpoint { Lon = UiX(v, v.X[i]), Lat = UiY(v, v.Y[i]), Pos = i });
            return new Segments(new[] { segment });
        }

        /// <summary>
        /// The point of the curve with the index.
        /// </summary>
        public CurvePointInfo GetCurvePointInfoIndex(Curve a_curve, int a_index)
        {
            var v = Of(a_curve);
            if (a_index < 0 || a_index >= v.X.Length)
                return new CurvePointInfo();
            var p = a_curve.Points[a_index];
            return new CurvePointInfo
            {
                Ok = true,
                UiX = UiX(v, v.X[a_index]),
                UiY = UiY(v, v.Y[a_index]),
                Pos1 = a_index,
                Coordinate = p.Coordinate,
                Text = FormatX(a_curve.ModeX, v.X[a_index]) + " / " + FormatY(a_curve.ModeY, v.Y[a_index]),
            };
        }

        /// <summary>
        /// The point of the visible curves nearest to the pixel of the graph (x first).
        /// </summary>
        public CurvePointInfo GetCurvePointInfo(List<Curve> a_curves, float a_x, float a_y)
        {
            CurvePointInfo best = new CurvePointInfo();
            double bestDistance = double.MaxValue;
            foreach (var curve in a_curves.Where(c => c.Visible))
            {
                var v = Of(curve);
                for (int i = 0; i < v.X.Length; i++)
                {
                    double dx = UiX(v, v.X[i]) - a_x;
                    double dy = _heightGraph - UiY(v, v.Y[i]) - a_y;
                    double distance = dx * dx * 100 + dy * dy;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = GetCurvePointInfoIndex(curve, i);
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Places the cursor again (after the graph changed size) at its point of the curve.
        /// </summary>
        public void UpdateCursor(Curve a_curve, ref CurvePointInfo a_cursor)
        {
            a_cursor = GetCurvePointInfoIndex(a_curve, a_cursor?.Pos1 ?? -1);
        }

        public List<AxisLabel> GetLabelsX(Curve a_curve, double a_density, bool a_description)
        {
            var v = Of(a_curve);
            var labels = Ticks(v.MinX, v.MaxX, _widthGraph / 100 * a_density)
                .Select(x => new AxisLabel { UIPos = UiX(v, x), Label = FormatX(a_curve.ModeX, x) }).ToList();
            if (a_description)
                labels.Add(new AxisLabel { IsDescription = true, Label = TitleX(a_curve.ModeX) });
            return labels;
        }

        public List<AxisLabel> GetLabelsY(Curve a_curve, double a_density, bool a_description)
        {
            var v = Of(a_curve);
            var labels = Ticks(v.MinY, v.MaxY, _heightGraph / 40.0 * a_density)
                .Select(y => new AxisLabel { UIPos = UiY(v, y), Label = FormatY(a_curve.ModeY, y) }).ToList();
            if (a_description)
                labels.Insert(0, new AxisLabel { IsDescription = true, Label = TitleY(a_curve.ModeY), UIPos = _heightGraph });
            return labels;
        }

        /// <summary>
        /// Round values (1, 2 or 5 times a power of ten) between min and max, about a_count of
        /// them.
        /// </summary>
        private static List<double> Ticks(double a_min, double a_max, double a_count)
        {
            var ticks = new List<double>();
            if (!(a_max > a_min) || a_count < 1)
                return ticks;
            double rough = (a_max - a_min) / a_count;
            double power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double step = new[] { 1.0, 2, 5, 10 }.Select(f => f * power).First(s => s >= rough);
            for (double t = Math.Ceiling(a_min / step) * step; t <= a_max; t += step)
                ticks.Add(t);
            return ticks;
        }

        private static string FormatX(XAxisMode a_mode, double a_x)
        {
            switch (a_mode)
            {
                case XAxisMode.Duration:
                    return Units.ToStringDuration(a_x, true);
                case XAxisMode.Time:
                    return TimeSpan.FromSeconds(a_x).ToString(@"hh\:mm");
                case XAxisMode.DateTime:
                    return DateTime.MinValue.AddSeconds(a_x).ToShortDateString();
                default:
                    return Units.ToStringDist(a_x);
            }
        }

        private static string FormatY(YAxisMode a_mode, double a_y)
        {
            switch (a_mode)
            {
                case YAxisMode.Speed:
                    return Units.ToStringSpeed(a_y);
                case YAxisMode.Heartrate:
                case YAxisMode.Cadence:
                case YAxisMode.Scale:
                    return a_y.ToString("0");
                default:
                    return Units.ToStringAlt(a_y);
            }
        }

        private static string TitleX(XAxisMode a_mode)
        {
            switch (a_mode)
            {
                case XAxisMode.Duration:
                    return AppResources.TextDuration2;
                case XAxisMode.Time:
                    return AppResources.ParameterTime;
                case XAxisMode.DateTime:
                    return AppResources.ParameterDate;
                default:
                    return AppResources.NaviDistance;
            }
        }

        private static string TitleY(YAxisMode a_mode)
        {
            switch (a_mode)
            {
                case YAxisMode.Speed:
                    return AppResources.ParameterSpeed;
                case YAxisMode.CumAltsUp:
                    return AppResources.CumAltsUp;
                case YAxisMode.CumAltsDown:
                    return AppResources.CumAltsDown;
                case YAxisMode.Heartrate:
                    return AppResources.TextHeartbeats;
                case YAxisMode.Cadence:
                    return AppResources.TextCadence;
                case YAxisMode.Scale:
                    return "";
                default:
                    return AppResources.ParameterAlt;
            }
        }
    }
}
