using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;

namespace Wj
{
    /// <summary>
    /// A layer of a map control: a map source (raster, vector, tiles) or an overlay that draws
    /// marks. The map control holds its layers in this type; the first suitable one is the
    /// basemap whose pixel grid the others draw into.
    /// </summary>
    public interface FbB : IDisposable
    {
        IMarkEx MarkEx => null;

        /// <summary>
        /// Higher numbers lie further in the background.
        /// </summary>
        int DrawOrder
        {
            get => 0;
            set { }
        }

        int MinLevel => 0;

        int MaxLevel => 0;

        bool Visible
        {
            get => true;
            set { }
        }

        /// <summary>
        /// How the layer builds its globe mesh; null for a layer without a mesh of its own.
        /// </summary>
        Meshmodes? Meshmode => null;

        /// <summary>
        /// The world mode the layer was added for: Globe for the empty world laid under the globe,
        /// Off for the others.
        /// </summary>
        LanraVia.Maps.Worldmodes MapType => MarkEx != null && StandardMaps.IsEmptyWorld(MarkEx.Mark) ? LanraVia.Maps.Worldmodes.Globe : LanraVia.Maps.Worldmodes.Off;

        /// <summary>
        /// The extent of the layer in its own units.
        /// </summary>
        LocationArea Boundingbox => null;

        Eto.Drawing.Rectangle BitmapSizePixel => default(Eto.Drawing.Rectangle);

        Eto.Drawing.Size OriginalTilePixelSize => default(Eto.Drawing.Size);

        IMapProjection ProjectionMap => null;

        /// <summary>
        /// What the last tiles took, for the debug info.
        /// </summary>
        string RenderStatistic => null;

        /// <summary>
        /// Prepares the layer's tile images on the tile threads.
        /// </summary>
        Iwz TilePreparer => null;

        IRenderObject RenderObjectScreen { get; }

        List<IRenderObject> RenderObjectsWorld { get; }

        event EventHandler Disposed;

        void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
        {
        }

        /// <summary>
        /// The mark of the layer or some of its properties have changed.
        /// </summary>
        void ApplyChange(IMarkEx markEx, WhatsChanging whatsChanging)
        {
        }

        /// <summary>
        /// True, if the mark belongs to this layer.
        /// </summary>
        bool Contains(IMarkEx markEx) => false;

        /// <summary>
        /// Position of a coordinate on the layer's pixel grid.
        /// </summary>
        void CoordinateToPixel(Coordinate coordinate, out float x, out float y);

        /// <summary>
        /// The coordinate of a position on the layer's pixel grid.
        /// </summary>
        Coordinate PixelToCoordinate(Coordinate pixel) => pixel;

        /// <summary>
        /// The parts the layer is made of, each drawn as one piece of the globe.
        /// </summary>
        List<LocationArea> GetTileAreas() => new List<LocationArea>();

        /// <summary>
        /// Draws the tile into the graphics; false if the layer has nothing for it.
        /// </summary>
        Task<bool> RenderTileAsync(LocationArea tile, IGraphicsRendererImg32 graphics, FbB mainlayer, CancellationToken cancellationToken) => Task.FromResult(false);

        /// <summary>
        /// Adds the marks of this layer hit at the position or area to the hits.
        /// </summary>
        Task HitTest(object parameter, List<IMarkEx> hits) => Task.CompletedTask;

        /// <summary>
        /// True while the layer is still loading.
        /// </summary>
        void z19I(out bool busy);

        void UpdateRenderStatistic()
        {
        }

        /// <summary>
        /// Builds the layer's globe mesh again, as after a change of projection.
        /// </summary>
        void CreateMesh()
        {
        }

        void ResetRenderStatistic()
        {
        }
    }
}
