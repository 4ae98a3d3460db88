/*
 * Draws the day/night terminator line and markers at the sun and moon zenith positions as a map
 * layer. Init starts an hourly timer that calls TilePreparer.Refresh. Each DrawAsync call hands
 * the scene three elements built from cached pixel arrays. Those arrays, and the moon icon, are
 * rebuilt only when the UTC minute or the main layer's mark name changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using BelviVo;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
    public class DayNightTerminator : VectorMapSource
    {
        public override int MinLevel => _mainLayer.MinLevel;
        public override int MaxLevel => _mainLayer.MaxLevel;
        public override int DrawOrder => 1000;
        public override LocationArea Boundingbox => _mainLayer.Boundingbox;

        public override void Init(IMarkEx mark, IMapControlQvx1 mapcontrol, ReportProgressDelegate report)
        {
            base.Init(mark, mapcontrol, report);
            //timer repeats refresh every hour and refresh layer
            int refreshtimeinms = 3600000;
            // The due time and the period are both 3600000 ms, so the first refresh also comes one
            // hour after Init. Holding the timer in a field keeps a reference to it while this
            // source exists.
            _autorefreshTimer =
                new System.Threading.Timer(OnTimeEvent, null, refreshtimeinms, refreshtimeinms);
        }

        private void OnTimeEvent(Object state)
        {
            TilePreparer.Refresh();
        }

        public override void ApplyChange(IMarkEx mark, WhatsChanging whats)
        {
            base.ApplyChange(mark, whats);
        }

        protected override async Task DrawAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.DrawAsync(cancellationtoken, graphics);

            // only refresh when the minute changes as this is sufficiently exact
            var now = DateTime.UtcNow;
            // Seconds are dropped, so draws at 12:34:01 and 12:34:59 both give 12:34:00 and reuse
            // the cached arrays.
            var t = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            // _t starts as default(DateTime), so the first draw always recomputes. A different
            // mark name also forces a recompute, because the pixel positions are tied to the
            // current main layer.
            if (t != _t || _mainlayer != _mainLayer.MarkEx.Mark.Name)
            {
                _t = t;
                _mainlayer = (_mainLayer.MarkEx.Mark.Name);
                var terminator = LanraVia.Geo.Astro.DayNightTerminator.CalcTerminator(DateTime.UtcNow, out _sunZenith, out _moonZenith);
                // Each zenith is a single point, stored as one-element arrays so that it fits the
                // same AddElement call as the terminator line.
                _sx = new float[1];
                _sy = new float[1];
                _mx = new float[1];
                _my = new float[1];
                CoordinateToPixel(_sunZenith, out _sx[0], out _sy[0]);
                CoordinateToPixel(_moonZenith, out _mx[0], out _my[0]);


                var pointsCount = terminator.Count;
                _x = new float[pointsCount];
                _y = new float[pointsCount];
                for (int i = 0; i < pointsCount; i++)
                {
                    CoordinateToPixel(new Coordinate(terminator[i].Y, terminator[i].X), out _x[i], out _y[i]);
                }

                // The cast truncates toward zero, so an altitude of 12.7 gives "moon12" and -3.9
                // gives "moon-3".
                string moonicon = "moon" + (int)_moonZenith.Altitude;
                // The bitmap resource is fetched only when the icon name changes, not on every
                // recompute.
                if (moonicon != moonstyle.ImageSrc)
                {
                    moonstyle.ImageSrc = (moonicon);

                    moonstyle.Image = QvxApp.StyleFactory.GetBitmapBytesResource(moonicon);
                }
            }
            // These elements are added on every draw, even when the cached arrays were not
            // rebuilt.
            _scene.AddElement(0, _sx, _sy, sunstyle, null, null, false);
            _scene.AddElement(0, _mx, _my, moonstyle, null, null, false);
            _scene.AddElement(0, _x, _y, blacklinestyle, null, null, false);
        }

        private string _mainlayer;
        private Timer _autorefreshTimer = null;
        private float[] _x;
        private float[] _y;
        private float[] _sx;
        private float[] _sy;
        private float[] _mx;
        private float[] _my;
        private DateTime _t;
        Coordinate _sunZenith;
        Coordinate _moonZenith;
        LanraVia.Qmv.SingleStyle blacklinestyle;
        LanraVia.Qmv.SingleStyle labelstyle;
        LanraVia.Qmv.SingleStyle sunstyle;
        /// <summary>
        /// ImageSrc is not set here, so the first recompute in DrawAsync always loads a moon image.
        /// </summary>
        LanraVia.Qmv.SingleStyle moonstyle;


        /// <summary>
        /// The sun icon is loaded once here, while the moon icon is picked later from the moon's
        /// altitude.
        /// </summary>
        public DayNightTerminator()
        {
            blacklinestyle = new SingleStyle() { Color = HelperX.Rgb2Color(0, 0, 0), Size = 1.0f };
            blacklinestyle.Flagstyle = 0;
            labelstyle = new SingleStyle() { Color = HelperX.Rgb2Color(0, 0, 0), Color2 = HelperX.Rgb2Color(255, 255, 0) };
            labelstyle.Size = 20;
            labelstyle.Size2 = 5;
            labelstyle.Flagstyle = 5;
            sunstyle = new SingleStyle { Flagstyle = 3, ImageSrc = "sun22842", Size = 34 };
            sunstyle.Image = QvxApp.StyleFactory.GetBitmapBytesResource("sun22842");
            moonstyle = new SingleStyle { Flagstyle = 3, Size = 28 };
        }

    }

}
