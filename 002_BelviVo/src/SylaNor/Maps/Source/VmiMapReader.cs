/*
 * Serves raster map tiles from a LoopActionVmi opened on the map item's Url. Init takes the pixel
 * size from calibration, opens that object, then runs base setup. Calibrate makes it the
 * projection, and each tile render fetches _sourceRect from it, so Init must run first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using SylaNor.Maps.Scene;
using LanraVia.Maps.Projection;
using LanraVia.Geo;

namespace SylaNor.Maps.Source
{
    public class VmiMapReader : RasterMapSource
    {
        MapItem _map;
        LoopActionVmi _vmiThread;

        /// <summary>
        /// Uses its own LoopActionVmi just for the lookup, leaving _map and _vmiThread untouched.
        /// </summary>
        public LanraVia.Db.MapItem Import(string mapfile)
        {
            MapItem map = new LoopActionVmi().Find(mapfile);
            return map;
        }

        public override void Dispose()
        {
            base.Dispose();

            // _vmiThread stays null if Init never reached the open step.
            if (_vmiThread != null)
            {
                _vmiThread.Dispose();
            }
        }
        public override void Init(IMarkEx mark, IMapControlQvx1 control, ReportProgressDelegate reportProgress)
        {
            _map = mark.Mark as MapItem;

            BitmapSizePixel = new Rectangle(0, 0, _map.Calibration.PixelWidth, _map.Calibration.PixelHeight);

            // A zero width stops setup before the source is opened.
            if (_map.Calibration.PixelWidth == 0)
                throw new Exception("Calibration not set");

            _vmiThread = new LoopActionVmi();
            _vmiThread.Open(_map.Url);

            base.Init(mark, control, reportProgress);
        }

        protected override void Calibrate()
        {
            ProjectionMap = _vmiThread;
            _calPointInterpolator = CalibrationPointInterpolation.CreateEmpty(MarkEx.Mark.Name);
        }
        public override async Task<bool> RenderTileAsync(LocationArea tile, IGraphicsRendererImg32 graphics, Wj.FbB mainlayer, CancellationToken cancellationtoken)
        {
            // A false base result ends the tile before any pixels are fetched.
            if (!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            Wj.ABj image = _vmiThread.DoJob(_sourceRect, graphics.Width, graphics.Height);

            // A null block from DoJob reports the tile as not rendered.
            if (image == null)
                return false;

            // Reprojection routes the block through DrawImage; otherwise gso gets it unchanged.
            if (_needReproject)
                DrawImage(tile, graphics, _sourceRect, image);
            else
                graphics.Image.gso(image);

            return true;
        }

    }
}
