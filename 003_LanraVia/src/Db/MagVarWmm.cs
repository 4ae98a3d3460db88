using System;
using System.Globalization;
using System.IO;
using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// The magnetic variation (declination) by the World Magnetic Model: its spherical harmonic
    /// coefficients up to degree 12 are read from the file WMM.COF beside the program (the
    /// format the model is published in: a line with the epoch, then "n m g h dg dh" lines).
    /// </summary>
    public class MagVarWmm
    {
        public const string CofFile = "WMM.COF";
        private const int cMax = 12;

        private readonly double[,] _c = new double[cMax + 1, cMax + 1];
        private readonly double[,] _cd = new double[cMax + 1, cMax + 1];
        private readonly double[,] _k = new double[cMax + 1, cMax + 1];
        private double _epoch;
        private bool _loaded;

        public MagVarWmm(IFileOperations a_fileOperations)
        {
            string file = Path.Combine(AppContext.BaseDirectory, CofFile);
            if (a_fileOperations != null && a_fileOperations.FileExists(file))
                using (var stream = a_fileOperations.OpenRead(file))
                    Load(stream);
        }

        public MagVarWmm(Stream a_cof)
        {
            Load(a_cof);
        }

        private void Load(Stream a_cof)
        {
            var reader = new StreamReader(a_cof);
            _epoch = double.Parse(reader.ReadLine().Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0], CultureInfo.InvariantCulture);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var v = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (v.Length < 6 || v[0].StartsWith("9999"))
                    break;
                int n = int.Parse(v[0], CultureInfo.InvariantCulture), m = int.Parse(v[1], CultureInfo.InvariantCulture);
                if (n > cMax || m > n)
                    continue;
                _c[m, n] = double.Parse(v[2], CultureInfo.InvariantCulture);
                _cd[m, n] = double.Parse(v[4], CultureInfo.InvariantCulture);
                if (m != 0)
                {
                    _c[n, m - 1] = double.Parse(v[3], CultureInfo.InvariantCulture);
                    _cd[n, m - 1] = double.Parse(v[5], CultureInfo.InvariantCulture);
                }
            }
            // Schmidt semi-normalisation of the coefficients
            var snorm = new double[cMax + 1, cMax + 1];
            snorm[0, 0] = 1;
            for (int n = 1; n <= cMax; n++)
            {
                snorm[0, n] = snorm[0, n - 1] * (2 * n - 1) / n;
                int j = 2;
                for (int m = 0; m <= n; m++)
                {
                    _k[m, n] = (double)((n - 1) * (n - 1) - m * m) / ((2 * n - 1) * (2 * n - 3));
                    if (m > 0)
                    {
                        double flnmj = (double)((n - m + 1) * j) / (n + m);
                        snorm[m, n] = snorm[m - 1, n] * Math.Sqrt(flnmj);
                        j = 1;
                        _c[n, m - 1] *= snorm[m, n];
                        _cd[n, m - 1] *= snorm[m, n];
                    }
                    _c[m, n] *= snorm[m, n];
                    _cd[m, n] *= snorm[m, n];
                }
            }
            _k[1, 1] = 0;
            _loaded = true;
        }

        /// <summary>
        /// The declination in degrees (east positive) at the place, at sea level, now; NaN
        /// without the coefficient file.
        /// </summary>
        public double SGMagVar(double a_lat, double a_lon)
        {
            var now = DateTime.UtcNow;
            return Declination(a_lat, a_lon, 0, now.Year + (now.DayOfYear - 1) / 365.25);
        }

        public double Declination(double a_lat, double a_lon, double a_altKm, double a_year)
        {
            if (!_loaded)
                return double.NaN;
            const double a = 6378.137, b = 6356.7523142, re = 6371.2, dtr = Math.PI / 180;
            double dt = a_year - _epoch;
            double srlon = Math.Sin(a_lon * dtr), crlon = Math.Cos(a_lon * dtr);
            double srlat = Math.Sin(a_lat * dtr), crlat = Math.Cos(a_lat * dtr);
            double srlat2 = srlat * srlat, crlat2 = crlat * crlat;
            double a2 = a * a, b2 = b * b, c2 = a2 - b2, a4 = a2 * a2, b4 = b2 * b2, c4 = a4 - b4;
            // geodetic to spherical
            double q = Math.Sqrt(a2 - c2 * srlat2);
            double q1 = a_altKm * q;
            double q2 = ((q1 + a2) / (q1 + b2)) * ((q1 + a2) / (q1 + b2));
            double ct = srlat / Math.Sqrt(q2 * crlat2 + srlat2);
            double st = Math.Sqrt(1 - ct * ct);
            double r = Math.Sqrt(a_altKm * a_altKm + 2 * q1 + (a4 - c4 * srlat2) / (q * q));
            double d = Math.Sqrt(a2 * crlat2 + b2 * srlat2);
            double ca = (a_altKm + d) / r;
            double sa = c2 * crlat * srlat / (r * d);

            var sp = new double[cMax + 1];
            var cp = new double[cMax + 1];
            sp[1] = srlon;
            cp[0] = 1;
            cp[1] = crlon;
            for (int m = 2; m <= cMax; m++)
            {
                sp[m] = sp[1] * cp[m - 1] + cp[1] * sp[m - 1];
                cp[m] = cp[1] * cp[m - 1] - sp[1] * sp[m - 1];
            }
            var p = new double[cMax + 1, cMax + 1];
            var dp = new double[cMax + 1, cMax + 1];
            var pp = new double[cMax + 1];
            p[0, 0] = 1;
            pp[0] = 1;
            double aor = re / r, ar = aor * aor;
            double br = 0, bt = 0, bp = 0, bpp = 0;
            for (int n = 1; n <= cMax; n++)
            {
                ar *= aor;
                for (int m = 0; m <= n; m++)
                {
                    if (n == m)
                    {
                        p[m, n] = st * p[m - 1, n - 1];
                        dp[m, n] = st * dp[m - 1, n - 1] + ct * p[m - 1, n - 1];
                    }
                    else if (n == 1 && m == 0)
                    {
                        p[m, n] = ct * p[m, n - 1];
                        dp[m, n] = ct * dp[m, n - 1] - st * p[m, n - 1];
                    }
                    else
                    {
                        double p2 = m > n - 2 ? 0 : p[m, n - 2], dp2 = m > n - 2 ? 0 : dp[m, n - 2];
                        p[m, n] = ct * p[m, n - 1] - _k[m, n] * p2;
                        dp[m, n] = ct * dp[m, n - 1] - st * p[m, n - 1] - _k[m, n] * dp2;
                    }
                    double g = _c[m, n] + dt * _cd[m, n];
                    double h = m == 0 ? 0 : _c[n, m - 1] + dt * _cd[n, m - 1];
                    double par = ar * p[m, n];
                    double temp1 = g * cp[m] + h * sp[m];
                    double temp2 = g * sp[m] - h * cp[m];
                    bt -= ar * temp1 * dp[m, n];
                    bp += m * temp2 * par;
                    br += (n + 1) * temp1 * par;
                    if (st == 0 && m == 1)
                    {
                        pp[n] = n == 1 ? pp[n - 1] : ct * pp[n - 1] - _k[m, n] * pp[n - 2];
                        bpp += m * temp2 * ar * pp[n];
                    }
                }
            }
            bp = st == 0 ? bpp : bp / st;
            // spherical to geodetic
            double bx = -bt * ca - br * sa;
            double by = bp;
            return Math.Atan2(by, bx) / dtr;
        }
    }
}
