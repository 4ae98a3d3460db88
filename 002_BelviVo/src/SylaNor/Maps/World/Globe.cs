/*
 * Keeps a set of globe tiles keyed by string and matches it to each requested set of tile areas.
 * It draws the tiles with one shared textured, lit shader and hit-tests them. ChangeTiles marks
 * tiles missing from a request as unneeded and creates tiles for new keys. Render still draws
 * marked tiles and removes and disposes them only once no visible layer has pending tile jobs.
 * Dispose disposes every tile and empties the dictionary.
 */
using Eto.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World.Shape;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Wj;

namespace SylaNor.Maps.World
{
    public class Globe : IRenderObject
    {
        private ConcurrentDictionary<string, GlobeTile> _globeTiles;
        private IMapControlQvx1 _mapControlQvx1;
        /// <summary>
        /// Sum of pending tile-preparation jobs over the visible layers, refreshed on each Render
        /// call; only a value of zero lets marked tiles be removed.
        /// </summary>
        private int _tileJobsBusy;
        private ShaderProgram _shader;
        private string _renderStatistic;
        private bool _isSelected;
        private bool _isHidden;
        private bool _renderLast;

#region constructor

        public Globe(IMapControlQvx1 mapControlQvx1)
        {
            _mapControlQvx1 = mapControlQvx1;
            _globeTiles = new ConcurrentDictionary<string, GlobeTile>();
        }

#endregion

#region public methods
        /// <summary>
        /// Cancels the pending mesh update of every tile; no tile is taken out of the dictionary
        /// here.
        /// </summary>
        public void RemoveUnneeded()
        {
            foreach (var tile in _globeTiles)
                tile.Value.CancelMeshUpdate();
        }
        /// <summary>
        /// Only sets the flag on each tile; no texture work is done in this method.
        /// </summary>
        public void UpdateTextures()
        {
            foreach (var tile in _globeTiles)
                tile.Value.NeedTextureUpdate = true;
        }

        /// <summary>
        /// Example: with tiles A and B held and a request for B and C, A is marked unneeded and its
        /// mesh update cancelled, B is kept, C is created and tilesToAdd is 1.
        /// </summary>
        public void ChangeTiles(Dictionary<string, LocationArea> tilelocations, out int tilesToAdd)
        {
            int skipped = 0;
            int keep = 0;
            tilesToAdd = 0;

            foreach (var kvp in _globeTiles)
            {
                if (!tilelocations.ContainsKey(kvp.Key))
                {
                    kvp.Value.DontNeedAnymore = true;
                    kvp.Value.CancelMeshUpdate();
                    skipped++;
                }
                else
                {
                    // Clearing the mark lets a tile that was dropped by an earlier request and
                    // asked for again escape removal in Render.
                    kvp.Value.DontNeedAnymore = false;
                    keep++;
                }
            }
            foreach (var area in tilelocations)
            {
                if (!_globeTiles.ContainsKey(area.Key))
                {
                    GlobeTile newtile = new GlobeTile(area.Value, QvxApp.Settings.Maps.TileSegmentCount, _mapControlQvx1);
                    // GetOrAdd keeps any tile already stored under the key, so newtile is
                    // discarded if another thread added one first.
                    var prevtiles = _globeTiles.GetOrAdd(area.Key, newtile);
                    tilesToAdd++;
                }
            }
        }

        public int TileJobsBusy
        {
            get { return _tileJobsBusy; }
            set { _tileJobsBusy = value; }
        }

        public int TilesCount
        {
            get { return _globeTiles.Count; }
        }

#endregion

#region IRenderObject implementation
        /// <summary>
        /// Empty; drawing goes through the overload that takes shader parameters.
        /// </summary>
        public void Render(Matrix4 projection_matrix, Matrix4 view_matrix)
        {

        }


        public void Render(List<Tuple<string, object>> shader_params)
        {
            if (_shader == null)
            {
                // The shader is created lazily on the first render call and reused for all tiles
                // afterwards.
                _shader = new ShaderProgram(new ShaderTextureLight());
            }
            _shader?.SetUniforms(shader_params, new Tuple<string, object>[] {});
            RenderStatistic = "";
            TileJobsBusy = _mapControlQvx1.Layer.Where(l => l.Visible).Sum(l => l.TilePreparer.PendingJobCount());
            int removed = 0;
            // Tiles marked unneeded are still drawn, so they stay on screen until the removal
            // below succeeds.
            foreach (var val in _globeTiles.Values.OrderBy(t => t.RenderOrder))
            {
                val.Render(_shader);
                if (val.DontNeedAnymore)
                {
                    removed++;
                }
            }
            // Removal waits until no job is pending, so stale tiles fill the view while
            // replacements are still being prepared.
            if (TileJobsBusy == 0)
            {
                if (removed > 0)
                {
                    foreach (var val in _globeTiles.Values)
                    {
                        if (val.DontNeedAnymore)
                        {
                            _globeTiles.TryRemove(val.Key, out GlobeTile tmp);
                            tmp.Dispose();
                        }
                    }
                }
                // Takes the statistic of the first layer that has a non-empty one; if there is
                // none, the result is null rather than the empty string set above.
                RenderStatistic = _mapControlQvx1.Layer.FirstOrDefault(l => !string.IsNullOrEmpty(l.RenderStatistic))?.RenderStatistic;
            }
        }

        public string RenderStatistic
        {
            get { return _renderStatistic; }
            private set { _renderStatistic = value; }
        }

        public void Dispose()
        {
            foreach (var tile in _globeTiles.Values)
            {
                tile.Dispose();
            }
            _globeTiles.Clear();
        }

        /// <summary>
        /// Returns the first intersection of the first tile that reports a hit, in dictionary
        /// order; no hit yields Vector3.Zero, which is the same value as a hit at the origin.
        /// </summary>
        public Vector3 Intersects(Vector3 front, Vector3 back)
        {
            List<object> intersections = new List<object>();

            foreach (GlobeTile tile in _globeTiles.Values)
            {
                if (tile.HitTest(front, back, null, ref intersections))
                {
                    return (Vector3) intersections[0];
                }
            }

            return Vector3.Zero;
        }

        /// <summary>
        /// Converts the coordinate to basemap pixels and flips the vertical axis: with a bitmap
        /// height of 1000, y 200 and x 50, the point becomes (800, 50). The basemap must be an FbB,
        /// or the cast throws.
        /// </summary>
        public bool Intersects(Vector3 front, Coordinate coordinate, ref List<object> intersections)
        {
            var m = _mapControlQvx1.WorldShape.n1iv(front);
            Vector3 tile_front = _mapControlQvx1.WorldShape.a1iI(front);
            float x, y;
            LanraVia.Geo.Coordinate point;
            ((FbB) _mapControlQvx1.Layer.Basemap).CoordinateToPixel(coordinate, out x, out y);
            var s = ((FbB) _mapControlQvx1.Layer.Basemap).BitmapSizePixel;
            point = new Coordinate((double) (s.Height - y), (double) x);
            foreach (GlobeTile tile in _globeTiles.Values)
            {
                // Each tile is tested with the point's unit set to that tile's area unit.
                point.Unit = tile._area.Unit;
                if (tile.HitTest(m, tile_front, point, ref intersections))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

#region properties

        public bool Selected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public bool Hidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        public bool RenderLast
        {
            get { return _renderLast; }
            set { _renderLast = value; }
        }

        public bool IsChanging { get; set; }

        public bool IsMouseOver { get; set; }
        public Vector3 Location { get; set; }
        public Vector3 Size { get; set; }
        public Vector4 Rotation { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }

#endregion

        public void CalcTransformations(IRenderObject parent, qwJ parent_transformation, bool parent_changed)
        {
        }

        public void Event(eRenderLoopFlags status)
        {
        }

        public void DatabaseEvent(object sender, WhatsChanging changes)
        {
        }
    }
}
