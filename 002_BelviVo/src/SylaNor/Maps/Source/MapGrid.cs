/*
 * Draws a coordinate grid as a map layer, built from line entities that replace the layer's
 * drawing list. DrawAsync first runs the base drawing, then rebuilds the grid only when the cached
 * enlarged map area no longer fully contains the current tile or the zoom level has changed. The
 * current coordinate system unit decides between a meter grid and a degree grid. Both builders
 * cache the area and level, emit horizontal lines and then vertical ones, hand the list to the
 * drawing and call ApplyChange. Clearing the cached area, either on cancellation or on a name
 * change, forces the next draw to rebuild.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using BelviVo;
using SylaNor;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public class MapGrid : DrawingLayerVbo
    {
        /// <summary>
        /// Cached area, obtained by scaling the current map detail by 3 and clipping it, that the
        /// last grid was built for; null means no usable grid, and Boundingbox then falls back to
        /// the main layer's box.
        /// </summary>
        LocationArea _currentMapDetailBig = null;
        int _level;

        public override LocationArea Boundingbox
        {
            get
            {
                return _currentMapDetailBig == null ? this._mainLayer.Boundingbox : _currentMapDetailBig;
            }
        }

        protected async override Task DrawAsync(CancellationToken cancellationtoken, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics)
        {
            await base.DrawAsync(cancellationtoken, graphics);

            // Skips the rebuild while panning stays inside the cached area at the same tile level,
            // so small moves reuse the existing lines.
            if (this._currentMapDetailBig != null && this._tile.IsFullyIn(this._currentMapDetailBig) && this._tile.Level == this._level)
            {
                return;
            }

            if (Coordinatesystems.Current.Unit == Coordinatesystems.eUnit.Meter)
            {
                await this.RedrawMeterGrid(cancellationtoken, QvxApp.Settings.Units.MeterGrid);
            }
            else if (Coordinatesystems.Current.Unit == Coordinatesystems.eUnit.Degree)
            {
                await this.RedrawDegreeGrid(cancellationtoken, QvxApp.Settings.Units.DegreeGrid);
            }
        }

        public override void ApplyChange(IMarkEx mark, WhatsChanging whats)
        {
            // A name change drops the cache so the next DrawAsync rebuilds the grid; the
            // DrawingList change that the redraw methods send themselves leaves the cache intact.
            if (whats == WhatsChanging.Name)
            {
                this._currentMapDetailBig = null;
            }

            base.ApplyChange(mark, whats);
        }

        private DrawingEntity CreateGrid(string name, Segment segment, double value, GridSettings settings)
        {
            DrawingEntity de1 = new DrawingEntity() { Name = name, Segment = segment, Color1 = settings.Color };

            // Line size follows the value it marks: zero gets 30; whole values under 400, such as
            // 15 or -10, get 20 while 15.5 gets 10; values above 1400 that are multiples of
            // 500000, such as 1000000, get 20; anything else, including 1000, gets 10.
            if (value == 0)
            {
                de1.Size1 = 30;
            }
            else if (value < 400 && Math.Round(value, 5) == Math.Round(value, 0))
            {
                de1.Size1 = 20;
            }
            else if (value > 1400 && value % 500000 == 0)
            {
                de1.Size1 = 20;
            }
            else
            {
                de1.Size1 = 10;
            }

            de1.Flags = 2 + 1;
            return de1;
        }

        private Trackpoint ConvertTrackpoint(double x, double y, Proj4 proj4)
        {
            // The first argument is the north-south value and the second the east-west one;
            // without a projection they pass straight through as latitude and longitude, otherwise
            // XY2LatLon receives the easting first.
            if (proj4 == null)
            {
                return new Trackpoint() { Lat = x, Lon = y };
            }
            else
            {
                Coordinate geo = proj4.XY2LatLon(y, x);
                return new Trackpoint() { Lat = geo.Latitude, Lon = geo.Longitude };
            }
        }

        private async Task RedrawMeterGrid(CancellationToken cancellationtoken, GridSettings settings)
        {
            this._level = _tile.Level;
            // Built from the map detail rather than the tile, so the cache check in DrawAsync has
            // room before it triggers a rebuild.
            this._currentMapDetailBig = this._mapControl.CurrentMapDetail.Scale(3, false);
            this._currentMapDetailBig.Clip();

            // since we still might have a projection (not the map), we translate the grid from meters to coordinates - 05.08.18
            Proj4 proj4 = Coordinatesystems.Current.Proj4;
            // Both areas are projected into meters, so grid spacing and snapping below work in
            // projected units.
            LocationArea area = proj4.ProjectedArea(this._currentMapDetailBig) as LocationArea;
            LocationArea tileArea = proj4.ProjectedArea(this._tile) as LocationArea;

            DrawingEx drawing = this.MarkEx as DrawingEx;
            List<DrawingEntity> list = new List<DrawingEntity>();

            float factor = settings.Factor;
            // A zero factor is replaced with 1 in the shared settings as well, which keeps the
            // division by factor below defined.
            if (settings.Factor == 0)
            {
                settings.Factor = 1;
                factor = 1;
            }

            double GRID_WIDTH;
            if (settings.Width > 0)
            {
                GRID_WIDTH = settings.Width;
            }
            else
            {
                // Without a fixed width, spacing is the GridSíze entry closest to the tile width
                // divided by factor; for example, a 12000 m tile with factor 2 looks up the entry
                // nearest 6000.
                GRID_WIDTH = HelperX.ArrayGetClosest(Coordinatesystems.Current.GridSíze, tileArea.Width / factor);
            }

            int GRID_LINES = 14;
            // Each line is split into 14 steps, giving 15 points, so it can bend with the
            // projection instead of being a straight chord.
            double width = (area.East - area.West) / GRID_LINES; // dot over it all
            double height = (area.North - area.South) / GRID_LINES; // dot over it all

            // Snaps the start onto a multiple of the spacing: South 2300 with width 1000 gives
            // 2000; South -2300 truncates to -2000 and the step below moves it to -3000, keeping
            // it south of the area.
            double south = (int)(area.South / GRID_WIDTH) * GRID_WIDTH;
            if (area.South < 0)
            {
                south = south - GRID_WIDTH;
            }

            double north = area.North;

            Segment segment;
            DrawingEntity de;
            string value1;

            // When 50 or more lines would be needed, no lines are added, and the empty list still
            // replaces the drawing's previous entities.
            if ((north - south) / GRID_WIDTH < 50)
            {
                // add horizontal grids
                double y = south;
                while (y <= north)
                {
                    segment = new Segment();
                    for (int i = 0; i <= GRID_LINES; i++)
                    {
                        // A horizontal line keeps the same northing y and walks from West to East
                        // in 14 equal steps.
                        segment.Add(ConvertTrackpoint(y, area.West + (i * width), proj4));
                    }

                    // The label is the raw meter value in default number format, and CreateGrid
                    // sizes the line from the same value.
                    value1 = y.ToString("");
                    de = this.CreateGrid(value1, segment, y, settings);
                    list.Add(de);

                    // On cancel, the method returns before the list is assigned, so the previous
                    // lines stay on the drawing. The stored area is cleared so the next paint redraws.
                    if (cancellationtoken.IsCancellationRequested)
                    {
                        this._currentMapDetailBig = null;
                        return;
                    }

                    y = y + GRID_WIDTH;
                }

                // vertical grid
                double x = (int)(area.West / GRID_WIDTH) * GRID_WIDTH;
                if (area.West < 0)
                {
                    x = x - GRID_WIDTH;
                }

                double east = area.East;
                while (x < east)
                {
                    segment = new Segment();
                    for (int i = 0; i <= GRID_LINES; i++)
                    {
                        segment.Add(ConvertTrackpoint(area.South + (i * height), x, proj4));
                    }

                    value1 = x.ToString("");
                    de = this.CreateGrid(value1, segment, x, settings);
                    list.Add(de);

                    if (cancellationtoken.IsCancellationRequested)
                    {
                        this._currentMapDetailBig = null;
                        return;
                    }

                    x = x + GRID_WIDTH;
                }
            }

            // The list replaces the drawing's entities only after both loops finish, and
            // ApplyChange passes the new lines on.
            drawing.DREs = list;
            this.ApplyChange(drawing, WhatsChanging.DrawingList);
        }

        private async Task RedrawDegreeGrid(CancellationToken cancellationtoken, GridSettings settings)
        {
            this._level = _tile.Level;
            this._currentMapDetailBig = this._mapControl.CurrentMapDetail.Scale(3, false);
            this._currentMapDetailBig.Clip();

            DrawingEx drawing = this.MarkEx as DrawingEx;
            List<DrawingEntity> list = new List<DrawingEntity>();

            float factor = settings.Factor;
            if (settings.Factor == 0)
            {
                settings.Factor = 1;
                factor = 1;
            }

            double GRID_WIDTH;
            if (settings.Width > 0)
            {
                GRID_WIDTH = settings.Width;
            }
            else
            {
                // Spacing is chosen in degrees straight from the tile width, with no projection
                // step.
                GRID_WIDTH = HelperX.ArrayGetClosest(Coordinatesystems.Current.GridSíze, this._tile.Width / factor);
            }

            // The degree grid works on the cached area itself, so the corner values are already
            // latitude and longitude.
            LocationArea area = this._currentMapDetailBig;

            double south = (int)(area.South / GRID_WIDTH) * GRID_WIDTH;
            if (area.South < 0)
            {
                south = south - GRID_WIDTH;
            }

            double north = area.North;

            // A start or end that falls beyond the projection's valid latitude range is pulled in
            // by one spacing step.
            if (south < this._mainLayer.ProjectionMap.ValidGeoArea.South)
            {
                south = south + GRID_WIDTH;
            }

            if (north > this._mainLayer.ProjectionMap.ValidGeoArea.North)
            {
                north = north - GRID_WIDTH;
            }

            int GRID_LINES = 14;
            double width = (area.East - area.West) / GRID_LINES; // dot over it all
            double height = (area.North - area.South) / GRID_LINES; // dot over it all

            Segment segment;
            DrawingEntity de;
            string value1;

            // add horizontal grids
            double y = south;
            while (y <= north)
            {
                segment = new Segment();
                for (int i = 0; i <= GRID_LINES; i++)
                {
                    // A null projection makes ConvertTrackpoint use the degree values unchanged.
                    segment.Add(ConvertTrackpoint(y, area.West + (i * width), null));
                }

                // Labels use the coordinate system's latitude and longitude formatting instead of
                // the raw number.
                value1 = Coordinatesystems.ToStringLat(y);
                de = this.CreateGrid(value1, segment, y, settings);
                list.Add(de);

                if (cancellationtoken.IsCancellationRequested)
                {
                    this._currentMapDetailBig = null;
                    return;
                }

                y = y + GRID_WIDTH;
            }

            // vertical grid
            double x = (int)(area.West / GRID_WIDTH) * GRID_WIDTH;
            if (area.West < 0)
            {
                x = x - GRID_WIDTH;
            }

            while (x < area.East)
            {
                segment = new Segment();
                for (int i = 0; i <= GRID_LINES; i++)
                {
                    segment.Add(ConvertTrackpoint(area.South + (i * height), x, null));
                }

                value1 = Coordinatesystems.ToStringLon(x);
                de = this.CreateGrid(value1, segment, x, settings);
                list.Add(de);

                if (cancellationtoken.IsCancellationRequested)
                {
                    this._currentMapDetailBig = null;
                    return;
                }

                x = x + GRID_WIDTH;
            }

            drawing.DREs = list;
            this.ApplyChange(drawing, WhatsChanging.DrawingList);
        }
    }
}
