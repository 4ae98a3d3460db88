using System;
using System.Linq;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// The affine mapping between the projection's x/y and the pixels of a calibrated map image,
    /// fitted to the calibration points by least squares (with two points: scale and offset
    /// only). Projection coordinates are passed northing first.
    /// </summary>
    public class CalibrationPointInterpolation
    {
        // pixel = A * (x, y, 1)
        double[] _toPixelX = { 1, 0, 0 };
        double[] _toPixelY = { 0, 1, 0 };
        // (x, y) = B * (pixelX, pixelY, 1)
        double[] _toProjX = { 1, 0, 0 };
        double[] _toProjY = { 0, 1, 0 };

        public CalibrationPointInterpolation(CalibrationInfo calibration, IMapProjection projection, string name)
        {
            Name = name;
            var points = calibration?.CalibrationPoints?.Where(p => p.IsOk).ToList();
            if (points == null || points.Count < 2)
                return;

            int n = points.Count;
            var x = new double[n];
            var y = new double[n];
            var px = new double[n];
            var py = new double[n];
            for (int i = 0; i < n; i++)
            {
                var p = points[i];
                if (calibration.CalPointsAreLatLon && projection != null)
                {
                    projection.LatLon2XY(p.GeoPoint.Y.Value, p.GeoPoint.X.Value, out x[i], out y[i]);
                }
                else
                {
                    x[i] = p.GeoPoint.X.Value;
                    y[i] = p.GeoPoint.Y.Value;
                }
                px[i] = p.MapPoint.X.Value;
                py[i] = p.MapPoint.Y.Value;
            }

            if (n >= 3 && Fit(x, y, px, out _toPixelX) && Fit(x, y, py, out _toPixelY))
            {
                Fit(px, py, x, out _toProjX);
                Fit(px, py, y, out _toProjY);
            }
            else
            {
                // Two points (or points on a line): scale and offset per axis.
                double sx = (px[1] - px[0]) / (x[1] - x[0]);
                double sy = (py[1] - py[0]) / (y[1] - y[0]);
                if (double.IsNaN(sx) || double.IsInfinity(sx) || double.IsNaN(sy) || double.IsInfinity(sy))
                    return;
                _toPixelX = new[] { sx, 0, px[0] - sx * x[0] };
                _toPixelY = new[] { 0, sy, py[0] - sy * y[0] };
                _toProjX = new[] { 1 / sx, 0, x[0] - px[0] / sx };
                _toProjY = new[] { 0, 1 / sy, y[0] - py[0] / sy };
            }
        }

        /// <summary>
        /// An interpolation that takes projection x/y as pixels.
        /// </summary>
        public static CalibrationPointInterpolation CreateEmpty(string name)
        {
            return new CalibrationPointInterpolation(null, null, name);
        }

        public string Name { get; }

        /// <summary>
        /// Least squares fit of target = c0 * u + c1 * v + c2; false when the points lie on a line.
        /// </summary>
        static bool Fit(double[] u, double[] v, double[] target, out double[] c)
        {
            double suu = 0, suv = 0, svv = 0, su = 0, sv = 0, s1 = u.Length;
            double sut = 0, svt = 0, st = 0;
            for (int i = 0; i < u.Length; i++)
            {
                suu += u[i] * u[i];
                suv += u[i] * v[i];
                svv += v[i] * v[i];
                su += u[i];
                sv += v[i];
                sut += u[i] * target[i];
                svt += v[i] * target[i];
                st += target[i];
            }
            // Normal equations, solved by Cramer's rule.
            double[,] m = { { suu, suv, su }, { suv, svv, sv }, { su, sv, s1 } };
            double[] r = { sut, svt, st };
            double det = Det(m);
            c = null;
            double scale = Math.Abs(suu * svv) + 1;
            if (Math.Abs(det) < 1e-12 * scale * s1)
                return false;
            c = new double[3];
            for (int k = 0; k < 3; k++)
            {
                var mk = (double[,])m.Clone();
                for (int row = 0; row < 3; row++)
                    mk[row, k] = r[row];
                c[k] = Det(mk) / det;
            }
            return true;
        }

        static double Det(double[,] m)
        {
            return m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1])
                 - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0])
                 + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
        }

        public void ProjectionXY2MappixelXY(double projY, double projX, out double pixelX, out double pixelY)
        {
            pixelX = _toPixelX[0] * projX + _toPixelX[1] * projY + _toPixelX[2];
            pixelY = _toPixelY[0] * projX + _toPixelY[1] * projY + _toPixelY[2];
        }

        public void MappixelXY2ProjectionXY(double pixelX, double pixelY, out double projY, out double projX)
        {
            projX = _toProjX[0] * pixelX + _toProjX[1] * pixelY + _toProjX[2];
            projY = _toProjY[0] * pixelX + _toProjY[1] * pixelY + _toProjY[2];
        }
    }
}
