/*
 * Turns a row-major grid of elevation samples into pixels in one of three ways: it looks each
 * elevation up in a precomputed color table, colors the terrain slope in degrees, or computes a
 * gray hillshade with an alpha channel. A static factory picks a value range and a list of color
 * stops. The constructor stores them and immediately runs CalcColors, which interpolates the stops
 * into a color table. CalcSlot and GetColor later map a value to an entry in that table.
 * CalculateShader reads 3×3 neighborhoods around each interior cell and drops the one-cell border,
 * so its output is two pixels smaller in each dimension, while CreateLegend and IsSlope read the
 * same table and ramp.
 */
using Wj;
using LanraVia;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;
using LanraVia.Geo;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.Dems
{
    public class ColorShader
    {
        // the current shader type
        private ShaderType _shaderType;    // currently active shader

        /// <summary>
        /// _minValue and _maxValue bound the value range the table covers; every factory here sets
        /// the minimum to 0.
        /// </summary>
        private float _maxValue;
        private float _minValue;
        private string _name;
        /// <summary>
        /// Count of interpolated slots; CalcColors appends one closing color after them, so table
        /// indices run from 0 to 255, matching the highest slot CalcSlot returns.
        /// </summary>
        private int _tablecount;
        /// <summary>
        /// Sample value for each slot, spaced (max − min) / 254 apart.
        /// </summary>
        private List<float> _tempValues;
        private List<Color> _colorValueTable;
        /// <summary>
        /// Ordered color stops; CalcColors indexes [1] and [Count − 2], so it needs at least two
        /// stops in ascending Value order.
        /// </summary>
        private List<sColorValue> _colorRamp;

        /// <summary>
        /// Every ShaderType value, in ascending numeric order as Enum.GetValues returns them.
        /// </summary>
        public static List<ShaderType> ShaderList => ((ShaderType[])Enum.GetValues(typeof(ShaderType))).ToList();

        public enum ShaderType
        {
            Atlas1000 = 0,
            Atlas2500 = 1,
            Atlas5000 = 2,
            Atlas7000 = 3,
            Atlas9000 = 4,
            Slopeshader = 5,
            Hillshading = 6
        }

        /// <summary>
        /// One color stop: ARGB bytes plus the value at which that color applies exactly.
        /// </summary>
        public struct sColorValue
        {
            public byte A;
            public byte R;
            public byte G;
            public byte B;
            public float Value;

            public sColorValue(Color c, float value)
            {
                this.A = c.A;
                this.R = c.R;
                this.G = c.G;
                this.B = c.B;
                this.Value = value;
            }

            public Color Col => Color.FromArgb((int)A, (int)R, (int)G, (int)B);
        }


        /// <summary>
        /// option : ColorShader.GetShader(ShaderType.Atlas1000/2500/5000/7000/9000);
        ///          ColorShader.GetShader(ShaderType.Slopeshader)
        ///          ColorShader.GetShader(ShaderType.Hillshading)
        /// </summary>
        public static ColorShader GetShader(ShaderType a)
        {
            // Each Atlas type passes its top elevation to GetAtlasShader; a value outside the
            // enum, such as a cast integer, falls through to null.
            switch (a)
            {
                case ShaderType.Atlas1000: return GetAtlasShader(a, 1000);
                case ShaderType.Atlas2500: return GetAtlasShader(a, 2500);
                case ShaderType.Atlas5000: return GetAtlasShader(a, 5000);

                case ShaderType.Atlas7000: return GetAtlasShader(a, 7000); 
                case ShaderType.Atlas9000: return GetAtlasShader(a, 9000);

                // Range is 0 to 50 degrees; alpha is 0 at 0°, 128 at 14° and fully opaque from 25°
                // on, so gentle slopes fade out.
                case ShaderType.Slopeshader: return new ColorShader(a, "Slopeshader", 0, 50, new List<sColorValue>() {
                    new sColorValue(Color.FromArgb(0, 255, 255, 255), 0),
                    new sColorValue(Color.FromArgb(128, 204, 255, 201), 14),
                    new sColorValue(Color.FromArgb(255, 83,255, 83), 25),
                    new sColorValue(Color.Yellow, 30),
                    new sColorValue(Color.FromArgb(255, 150, 42), 35),
                    new sColorValue(Color.FromArgb(255, 57, 57), 40),
                    new sColorValue(Color.FromArgb(255, 76, 255), 45),
                    new sColorValue(Color.FromArgb(175, 93, 255), 50),
                });

                // This table is built, but the hillshading branch of CalculateShader computes its
                // gray directly and never calls GetColor.
                case ShaderType.Hillshading: return new ColorShader(a, "Hillshade", 0, 100, new List<sColorValue>() {
                    new sColorValue(Color.White,0),
                    new sColorValue(Color.Black,100),
                });
            }

            return null;
        }

        private static ColorShader GetAtlasShader(ShaderType a, float b)
        {
            // Scales a fixed 0–2000 stop layout to the requested top: for b = 1000, c = 0.5 and
            // the stops fall at 0, 200, 375, 500, 625, 750, 875 and 1000.
            float c = b / 2000f;

            return new ColorShader(a, "from 0 to " + b.ToString(), 0, b, new List<sColorValue>() {
                    new sColorValue(Color.Green,0 * c),
                    new sColorValue(Color.LightGreen,400 * c),
                    new sColorValue(Color.Yellow,750 * c),
                    new sColorValue(Color.Orange,1000 * c),
                    new sColorValue(Color.Red,1250 * c),
                    new sColorValue(Color.Brown,1500 * c),
                    new sColorValue(Color.LightGray,1750 * c),
                    new sColorValue(Color.White,2000 * c),
                });
        }

        /// <summary>
        /// Sets only the name and table size; range, ramp and color table are left unset.
        /// </summary>
        public ColorShader(string a)
        {
            _tablecount = 255;
            _name = a;
        }

        public ColorShader(ShaderType a, string b, float c, float d, List<sColorValue> e)
        {
            _tablecount = 255;
            _shaderType = a;

            _maxValue = d;
            _minValue = c;
            _name = b;

            _colorRamp = e;
            // Runs last because it reads the range and ramp assigned above.
            CalcColors();
        }

        /// <summary>
        /// Always true, so CalculateShader sizes its output (height − 2) × (width − 2), dropping
        /// the border cells that lack a full 3×3 neighborhood.
        /// </summary>
        public bool NeedExendedElevations => true;

        private int CalcSlot(float h)
        {
            if (h <= _minValue) return 0;
            if (h >= _maxValue) return _tablecount;

            // Between the bounds the slot is 255 / (max − min) · h, rounded half to even; for
            // Atlas1000 at h = 500 that is 127.5, which rounds to 128.
            return (int)Math.Round((_tablecount / (_maxValue - _minValue)) * h);
        }

        private Color GetColor(float h)    // h == elevation in meters
        {
            // Called with raw elevation in the elevation branch and with slope degrees in the
            // slope branch.
            int idx = CalcSlot(h);
            return _colorValueTable[idx];
        }

        /// <summary>
        /// Takes 255 evenly spaced samples across the range and linearly interpolates each channel
        /// between the two ramp stops that bracket each sample.
        /// </summary>
        private void CalcColors()
        {
            // calculate the steps in meters
            var scal = (_maxValue - _minValue) / (_tablecount - 1);

            // calculate the height for color changes
            _tempValues = new List<float>();

            // For Atlas1000 the step is 1000 / 254 ≈ 3.937; float accumulation can end the loop
            // one step short of the maximum.
            float tempvalue = _minValue;

            while (tempvalue <= _maxValue)
            {
                _tempValues.Add(tempvalue);
                tempvalue += scal;
            }

            // Appending the maximum guarantees _tempValues[254] exists for the last slot.
            if (_tempValues.Count < _tablecount)
                _tempValues.Add(_maxValue);

            _colorValueTable = new List<Color>();

            sColorValue prev = new sColorValue();
            sColorValue cur;

            for (int i = 0; i < _tablecount; i++)
            {
                float value = _tempValues[i];

                // The first and last slots use fixed stop pairs, so the sample at the minimum gets
                // v = 0 and the final sample, at or near the maximum, gets v close to 1.
                if (i == 0)  // for first color
                {
                    prev = _colorRamp[0];
                    cur = _colorRamp[1];
                }
                else if (i == _tablecount - 1) // for last color
                {
                    prev = _colorRamp[_colorRamp.Count - 2];
                    cur = _colorRamp[_colorRamp.Count - 1];
                }
                else
                {
                    // Middle slots take the last stop strictly below the sample and the first stop
                    // at or above it; a sample equal to a stop selects that stop as cur, giving v
                    // = 1.
                    prev = _colorRamp.Where(c => c.Value < value).LastOrDefault();
                    cur = _colorRamp.Where(c => c.Value >= value).FirstOrDefault();
                }

                // calculation the value in relation to the color ramp
                float v = (value - prev.Value) / (cur.Value - prev.Value);

                // caulcate the color values for each channel
                float v1 = prev.R + ((cur.R - prev.R) * v);
                // A sample near 100 in Atlas1000 lies between Green at 0 and LightGreen at 200, so
                // v ≈ 0.5 and each channel, alpha included, lands halfway; the int casts below
                // truncate.
                float v2 = prev.G + ((cur.G - prev.G) * v);
                float v3 = prev.B + ((cur.B - prev.B) * v);
                float v4 = prev.A + ((cur.A - prev.A) * v);

                // add the value to the color table
                _colorValueTable.Add(Color.FromArgb((int)v4, (int)v1, (int)v2, (int)v3));
            }

            // the last color of the ramp closes the table
            _colorValueTable.Add(_colorRamp.Last().Col);
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// elevationData holds width · height values row by row, with both sizes truncated to int;
        /// hillshadedir is in degrees and verticalexgeration is read only by hillshading.
        /// </summary>
        public ABj CalculateShader(float[] elevationData, double tileWidth, double tileheight, LocationArea area, float noelevationvalue, float hillshadedir = 337, float verticalexgeration = 1)
        {
            int width = (int)tileWidth;
            int height = (int)tileheight;

            // elevation access, no elevation values count as 0
            Func<int, float> GetElevation = idx =>
            {
                // Neighbor reads treat the no-data marker as 0 so gradients still work beside
                // gaps; each branch checks the center cell separately.
                var v = elevationData[idx];
                if (v != noelevationvalue) return v;
                v = 0;

                return v;
            };

            H3X<byte>[,] imgdata;
            imgdata = NeedExendedElevations ? new H3X<byte>[height - 2, width - 2] : new H3X<byte>[height, width];

            // get meters per pixel
            double mpp = area == null ? 1d : area.HeightInMeter / height;

            // hillshading ****************************************
            if (_shaderType == ShaderType.Hillshading)
            {
                // Sun elevation is fixed at 45°, held as its zenith angle; azimuth turns the
                // compass direction into a math angle, so the default 337 becomes 113°, in
                // radians.
                var zenith = (90 - 45) * (Math.PI / 180);
                var azimuth = (360f - hillshadedir + 90f) * (Math.PI / 180);

                int rc_x, rc_y;

                for (rc_y = 1; rc_y < height - 1; rc_y++)
                {
                    for (rc_x = 1; rc_x < width - 1; rc_x++)
                    {
                        // Input is indexed by rc_y, rc_x; output is one less on each axis because
                        // the border is dropped.
                        int dataindex = rc_y * width + rc_x;

                        if (elevationData[dataindex] == noelevationvalue)
                        {
                            imgdata[rc_y - 1, rc_x - 1] = H3X<byte>.cPK();  // set to null (TransparentPixel)

                            continue;
                        }

                        int tidx = (rc_y - 1) * width + rc_x;  // top 
                        int lidx = rc_y * width + rc_x - 1;  // left 
                        int ridx = rc_y * width + rc_x + 1;  // right 
                        int bidx = (rc_y + 1) * width + rc_x; // bottom 
                        int tlidx = (rc_y - 1) * width + rc_x - 1; // top left 
                        int tridx = (rc_y - 1) * width + rc_x + 1; // top right 
                        int blidx = (rc_y + 1) * width + rc_x - 1; // bottom left 
                        int bridx = (rc_y + 1) * width + rc_x + 1; // bottom right 

                        float top, left, right, bottom, topleft, topright, bottomleft, bottomright;
                        double xgradient, ygradient;

                        top = GetElevation(tidx);
                        topleft = GetElevation(tlidx);
                        topright = GetElevation(tridx);

                        left = GetElevation(lidx);
                        right = GetElevation(ridx);

                        bottom = GetElevation(bidx);
                        bottomleft = GetElevation(blidx);
                        bottomright = GetElevation(bridx);

                        // Sobel-weighted differences across the 3×3 window divided by 8 · mpp give
                        // rise per meter; mpp is the area's height in meters over the tile height,
                        // or 1 when area is null.
                        xgradient = (bottomright + 2f * right + topright - (bottomleft + 2f * left + topleft)) / (8 * mpp);
                        ygradient = (topleft + 2f * top + topright - (bottomleft + 2f * bottom + bottomright)) / (8 * mpp);
                        // Slope angle in radians; 0.1 is added to the exaggeration, so the default
                        // 1 scales the gradient by 1.1.
                        double slope = Math.Atan((verticalexgeration + 0.1) * Math.Sqrt(xgradient * xgradient + ygradient * ygradient));
                        double aspect = 0;

                        // Aspect is normalized into [0, 2π); when both gradients are zero it stays
                        // 0, which does not matter because slope is then 0.
                        if (xgradient != 0)
                        {
                            aspect = Math.Atan2(ygradient, -xgradient);
                            if (aspect < 0.0)
                                aspect = 2 * Math.PI + aspect;
                        }
                        else if (ygradient > 0)
                            aspect = Math.PI / 2;
                        else if (ygradient < 0)
                            aspect = 3 * Math.PI / 2;

                        // For a flat cell slope is 0, so shade = cos 45° ≈ 0.707 whatever the sun
                        // direction.
                        double shade =
                            Math.Cos(zenith) * Math.Cos(slope) +
                            Math.Sin(zenith) * Math.Sin(slope) * Math.Cos(azimuth - aspect);

                        HelperX.Clip(ref shade, 0d, 1d);

                        // A flat cell gives d = 180 and alpha 255 − 180 = 75, so strongly lit
                        // cells come out pale and mostly transparent while shadowed ones are dark
                        // and opaque.
                        byte d = (byte)(shade * 255d);

                        imgdata[rc_y - 1, rc_x - 1] = new H3X<byte>(d, d, d, (byte)(255 - d));
                    }
                }
            }

            //******************************************************
            // slope shader

            else if (_shaderType == ShaderType.Slopeshader)
            {


                int column, row;

                for (row = 1; row < height - 1; row++)
                {
                    for (column = 1; column < width - 1; column++)
                    {
                        int dx, dy;
                        dx = (column - 1);
                        dy = (row - 1);

                        int dataindex = row * width + column;

                        if (elevationData[dataindex] == noelevationvalue)
                        {
                            imgdata[dy, dx] = H3X<byte>.cPK();  // no data 
                            continue;
                        }

                        int tidx = (row - 1) * width + column;  // top 
                        int lidx = row * width + column - 1;  // left 
                        int ridx = row * width + column + 1;  // right 
                        int bidx = (row + 1) * width + column; // bottom 
                        int tlidx = (row - 1) * width + column - 1; // top left 
                        int tridx = (row - 1) * width + column + 1; // top right 
                        int blidx = (row + 1) * width + column - 1; // bottom left 
                        int bridx = (row + 1) * width + column + 1; // bottom right 

                        float top, left, right, bottom, topleft, topright, bottomleft, bottomright;
                        double xgradient, ygradient;

                        top = GetElevation(tidx);
                        topleft = GetElevation(tlidx);
                        topright = GetElevation(tridx);

                        left = GetElevation(lidx);
                        right = GetElevation(ridx);

                        bottom = GetElevation(bidx);
                        bottomleft = GetElevation(blidx);
                        bottomright = GetElevation(bridx);

                        // Same weights as hillshading with the signs reversed; only the gradient
                        // magnitude is used below, so the sign does not change the result.
                        xgradient = (topleft + 2f * left + bottomleft - (topright + 2f * right + bottomright)) / (8 * mpp);
                        ygradient = (bottomleft + 2 * bottom + bottomright - (topleft + 2 * top + topright)) / (8 * mpp);
                        // Converts to degrees with 180/π; a rise equal to the run gives 45°, which
                        // CalcSlot maps to 255 / 50 · 45 = 229.5, rounded to 230.
                        float slopefloat = (float)Math.Atan(Math.Sqrt(xgradient * xgradient + ygradient * ygradient)) * 57.2957795130823208767981548f;

                        Color col = GetColor(slopefloat);
                        // Channels are passed blue first, the same order the elevation branch
                        // uses.
                        imgdata[dy, dx] = new H3X<byte>(col.B, col.G, col.R, col.A);
                    }
                }
            }

            //******************************************************
            // color by elevation

            else
            {
                for (int row = 1; row < height - 1; row++)
                {
                    for (int column = 1; column < width - 1; column++)
                    {
                        int dataindex = row * width + column;

                        if (elevationData[dataindex] == noelevationvalue)
                        {
                            imgdata[row - 1, column - 1] = H3X<byte>.cPK();  // no data 
                            continue;
                        }

                        // Colors by the center elevation alone; no neighbors are read.
                        Color col = GetColor(elevationData[dataindex]);
                        imgdata[row - 1, column - 1] = new H3X<byte>(col.B, col.G, col.R, col.A);
                    }
                }
            }

            ABj result = new ABj(imgdata);
            // The interior pixels are wrapped in ABj, then its data is replaced by the GpV.gTj
            // result called with ept.FlipVertical.
            result.r6I(GpV.gTj<H3X<byte>>(result.l6a(), ept.FlipVertical));

            return result;
        }

        public static void Test()
        {

        }

        internal float[] CreateRandomElevations(int a, int b)
        {
            Random random = new Random();
            int output_size = 0;
            // Fills a · b values with independent uniform numbers in [0, _maxValue), so the loop
            // order does not affect the result.
            float[] result = new float[a * b];
            output_size = 0;
            for (int x = 0; x < a; x++)
                for (int y = 0; y < b; y++)
                    result[output_size++] = (float)(random.NextDouble() * this._maxValue);

            return result;
        }

        // generate a color legend
        internal void CreateLegend()
        {
            // One 20-pixel stripe per table entry in a 110-pixel-wide image, so a 256-entry table
            // gives a legend 5120 pixels tall.
            int lineWidth = 20;
            int right = 110;
            int bottom = _colorValueTable.Count * lineWidth;

            Wj.ABj b = new Wj.ABj(right, bottom);

            using (var pixels = Wj.Y6L.mTd<Wj.H3X<byte>>(b.l6a()))
            {
                // The SkiaSharp surface is created over pixels.ImageData with a stride of four
                // bytes per pixel, and uses RGBA byte order on Android and BGRA elsewhere.
                SKColorType colorType = LanraVia.PlatformDependant.OS.Android == LanraVia.PlatformDependant.OS_Platform ? SKColorType.Rgba8888 : SKColorType.Bgra8888;

                // caculate the bitmap
                using (SKSurface surface =
                    SKSurface.Create(
                        new SKImageInfo(b.Width, b.q6L(), colorType, SKAlphaType.Premul),
                        pixels.ImageData,
                        b.Width * 4))
                {
                    var c = surface.Canvas;

                    // draw horizontal line for each value
                    for (int i = 0; i <= _colorValueTable.Count - 1; i++)
                    {
                        // Stripe i is centered i · 20 + 5 pixels above the bottom edge and spans
                        // ±10 pixels, so the lowest table value is drawn at the bottom and the
                        // maximum at the top.
                        var yc = i * lineWidth + 5;

                        var v = _colorValueTable[i];

                        var p = new SKPaint();
                        p.Color = new SKColor(v.R, v.G, v.B, v.A);
                        p.StrokeWidth = lineWidth;

                        c.DrawLine(0, bottom - yc, right, bottom - yc, p);
                    }
                }
            }

            b.u6l("");
        }

        internal bool IsSlope
        {
            get
            {
                // Averages the stop values: the slope ramp averages about 29.9 and hillshade 50,
                // while Atlas1000, the smallest atlas, averages 540.6, so a mean under 90 marks a
                // degree-based ramp.
                float v = 0;
                for (int i = 0; i <= _colorRamp.Count - 1; i++)
                    v += _colorRamp[i].Value;

                v /= _colorRamp.Count;

                return v < 90;
            }
        }
    }
}
