/*
 * Holds one globe tile, builds its mesh and texture on background tasks, and draws them on the
 * render thread. Each Render call may start a cancellable mesh build through UpdateMesh. That
 * build's continuation stores the vertex buffer and sets _hasNewVertexBuffer, and the next Render
 * rebuilds the vertex array from it. CreateTextureIfNecessary likewise composites the cached
 * images of the visible layers on a task. Its continuation stores the image and zeroes _textureId,
 * so BindTexture uploads it during the next Render. NeedMeshUpdate and NeedTextureUpdate trigger
 * these rebuilds, and GetGraphicsAsync renders the layers separately for export.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using SylaNor.Maps.Export;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;

namespace SylaNor.Maps.World
{
    public class GlobeTile : IDisposable
    {
        /// <summary>
        /// Subdivision count passed to both the mesh builder and the texture renderer.
        /// </summary>
        private int _segments;
        private IMapControlQvx1 _mapControlQvx1;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        internal LocationArea _area;
        /// <summary>
        /// Once set, Render starts no new mesh or texture work and draws the tile without depth
        /// testing.
        /// </summary>
        private bool _dontNeedAnymore;
        private Dictionary<Wj.FbB,IGraphicsRendererImg32> _graphicsCache;
        private Wj.ABj _image;
        /// <summary>
        /// Last composited image and the per-layer images it came from, kept only when
        /// UseInternalCaches is on, so identical inputs skip compositing.
        /// </summary>
        private Wj.ABj _cachedImage;
        private List<Wj.ABj> _cachedImages;
        /// <summary>
        /// Zero means no uploaded texture. The previous id waits in _textureIdOld until
        /// BindTexture, inside Render, uploads the replacement and deletes it.
        /// </summary>
        private int _textureId;
        private int _textureIdOld;
        private CancellationTokenSource _createTextureCancelTokenSource;
        private bool _needTextureUpdate;
        private CancellationTokenSource _meshCancelTokenSource;
        private VertexBuffer<TextureVertexNormal> _vertexBuffer;
        private VertexArray<TextureVertexNormal> _vertexArray;
        /// <summary>
        /// Set by the mesh continuation off the render thread, so the vertex array is rebuilt later
        /// inside Render.
        /// </summary>
        private bool _hasNewVertexBuffer;
        private bool _needMeshUpdate;

        public GlobeTile(LocationArea a, int segments, IMapControlQvx1 mapControlQvx1)
        {
            _mapControlQvx1 = mapControlQvx1;
            _area = a;
            _segments = segments;
            _needMeshUpdate = true;
            _needTextureUpdate = true;
            _dontNeedAnymore = false;
        }
        public void Dispose()
        {
            HelperOGL.DeallocateVertexArray(ref _vertexArray);

            HelperOGL.DeleteTexture(ref _textureId);
        }

        public string Key => _area.LevelKey;

        /// <summary>
        /// Gives 2 for a retired tile that still has a texture and 1 otherwise.
        /// </summary>
        public int RenderOrder => DontNeedAnymore && _textureId != 0 ? 2 : 1;

        public bool DontNeedAnymore
        {
            get => _dontNeedAnymore;
            set
            {
                _dontNeedAnymore = value;
            }
        }

        public void Render(ShaderProgram shaderprogram)
        {
            try
            {
                // UpdateMesh only starts asynchronous work, so until its continuation stores a
                // buffer, Render returns without drawing anything.
                UpdateMesh();
                if (_vertexBuffer == null)
                    return;

                UpdateVertexArray(shaderprogram);
                CreateTextureIfNecessary();
                BindTexture();

                // A retired tile is drawn with depth testing off, so it paints over regardless of
                // depth; testing is turned back on right after the draw.
                if (DontNeedAnymore)
                    GL.Disable(EnableCap.DepthTest);

                _vertexArray.Render();

                if (DontNeedAnymore)
                    GL.Enable(EnableCap.DepthTest);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Casts a ray from v1 toward v2 against this tile's vertex buffer. A non-null location
        /// first rejects tiles whose area does not contain it. On a hit, the intersection result is
        /// appended to hits.
        /// </summary>
        public bool HitTest(Vector3 v1, Vector3 v2, Coordinate location, ref List<object> hits)
        {
            if (_vertexBuffer == null)
                return false;
            if (location != null)
                if (!_area.IsPointIn(location, 0d))
                    return false;

            var dir = (v2 - v1).Normalized();

            if (_vertexBuffer.IsIntersected(v1, dir, out var above))
            {
                hits.Add(above);
                return true;
            }

            return false;
        }

        public bool NeedTextureUpdate
        {
            get => _needTextureUpdate;
            set
            {
                if (value == _needTextureUpdate)
                    return;
                _needTextureUpdate = value;
            }
        }

        private bool IsSameImages(List<Wj.ABj> a, List<Wj.ABj> b)
        {
            // A null list on either side counts as different, so the first build, with
            // _cachedImages still null, always composites.
            if (a == null || b == null || a.Count != b.Count)
                return false;

            for (int i = 0; i < a.Count; i++)
            {
                if (!a[i].Equals(b[i]))
                    return false;
            }

            return true;
        }

        private void CreateTextureIfNecessary()
        {
            if (DontNeedAnymore)
                return;
            if (!NeedTextureUpdate)
                return;

            // The flag is cleared before the task starts, so later frames do not queue duplicate
            // builds. Setting it again starts a new build that cancels this one.
            NeedTextureUpdate = false;

            if (_createTextureCancelTokenSource != null)
            {
                _createTextureCancelTokenSource.Cancel();
                _createTextureCancelTokenSource.Dispose();
            }
            _createTextureCancelTokenSource = new CancellationTokenSource();
            var canceltoken = _createTextureCancelTokenSource.Token;
            // Captured so the continuation can tell whether it still belongs to the newest build.
            var cancelsource = _createTextureCancelTokenSource;

            Task.Run(() =>
            {
                // Visible layers, ordered by ascending DrawOrder.
                var graphicscache = GetLayers(false);


                List<Wj.ABj> cachedimages = new List<Wj.ABj>();

                foreach (var layer in graphicscache)
                {
                    if (canceltoken.IsCancellationRequested)
                        return null;

                    // Only entries returned as Wj.ABj are used; null or other types are skipped.
                    var cachedtile =
                        layer.TilePreparer.U1qU(Key) as Wj.ABj ;

                    if (cachedtile != null)
                        cachedimages.Add(cachedtile);
                }

                if (_cachedImage != null && IsSameImages(cachedimages, _cachedImages))
                    return _cachedImage;

                var mapsize = _mapControlQvx1.Layer.Basemap.OriginalTilePixelSize;
                // Cached tiles are layered in list order onto one image of the basemap's tile
                // size. The blank target image is created only when the first cached tile arrives.
                var graphicrender = new GraphicsRendererImg32OpenCv(mapsize.Width, mapsize.Height, _segments, false);
                foreach (var ci in cachedimages)
                {
                    if (graphicrender.Image == null)
                        graphicrender.Image = new Wj.ABj(mapsize.Width, mapsize.Height);
                    ((Wj.ABj) graphicrender.Image).dsz(ci);
                }

                if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
                {
                    _cachedImages = cachedimages;
                    _cachedImage = (Wj.ABj) graphicrender.Image;
                }

                return (Wj.ABj) graphicrender.Image;
            }, canceltoken).ContinueWith((task) =>
            {
                // A cancelled build re-raises the flag only while it is still the current build,
                // so a build that was replaced does not cancel its successor.
                if (canceltoken.IsCancellationRequested)
                {
                    // A cancelled build re-raises the flag only while it is still the current
                    // build, so a build that was replaced does not cancel its successor.
                    if (cancelsource == _createTextureCancelTokenSource)
                        NeedTextureUpdate = true;
                    return;
                }
                // A faulted build leaves NeedTextureUpdate false, so no retry happens until the
                // flag is set again.
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    _image = task.Result;
                    // Zeroing the id makes the next BindTexture upload _image, and the old id is
                    // kept for deletion there.
                    _textureIdOld = _textureId;
                    _textureId = 0;
                    _mapControlQvx1.RequestRenderLoop(eRenderLoopFlags.Render);
                }
            });
        }

        /// <summary>
        /// Renders each layer into one export renderer in turn. An exception stops the loop, and
        /// the partly rendered result is still returned.
        /// </summary>
        internal async Task<IGraphicsRendererImg32> GetGraphicsAsync(MapExportParameter exportparameter, bool onlymainmap = false)
        {
            var graphicrender = new GraphicsRendererImg32OpenCv(exportparameter);
            try
            {
                foreach (var layer in GetLayers(onlymainmap))
                {
                    // Reset before every layer's render.
                    _area.FullyCovering = false;
                    await layer.RenderTileAsync(_area, graphicrender, null, CancellationToken.None);

                    // For non-JPG formats, a raster layer whose OverlayAlpha is below 255 has S6P
                    // applied with that alpha to the whole image, right after that layer renders.
                    if (!(layer is RasterMapSource))
                        continue;
                    if (exportparameter.Format == MapExportFormat.Raster_Jpg)
                        continue;

                    var alpha = (layer.MarkEx.Mark as MapItem).OverlayAlpha;
                    if (alpha == 255)
                        continue;

                    graphicrender.Image.S6P((byte)alpha);
                }
            }
            catch (Exception)
            {
            }

            return graphicrender;
        }

        /// <summary>
        /// With onlymainmap set, the list holds just the basemap. Otherwise visible layers are
        /// sorted by descending DrawOrder and then reversed, giving ascending order; for example,
        /// DrawOrder 3, 1, 2 becomes 1, 2, 3. An exception returns whatever was collected.
        /// </summary>
        private List<Wj.FbB> GetLayers(bool onlymainmap)
        {
            if (onlymainmap)
            {
                return new List<Wj.FbB>() {_mapControlQvx1.Layer.Basemap};  
            }

            List<Wj.FbB> graphicscache = new List<Wj.FbB>();

            try
            {
                foreach (var l in _mapControlQvx1.Layer.Where((l)=>l.Visible).OrderByDescending((l)=>l.DrawOrder).ToList())
                {
                    graphicscache.Add(l);
                }
                graphicscache.Reverse();
            }
            catch (Exception)
            {
            }

            return graphicscache;
        }

        private void BindTexture()
        {
            // The upload happens only when no texture is current and an image is waiting; only
            // then is the previous texture deleted.
            if (_textureId == 0)
            {
                if (_image != null)
                {
                    _textureId = _image.u6i(QvxApp.Settings.Maps.TextureQualityLinear, false);
                    HelperOGL.DeleteTexture(ref _textureIdOld);
                }
            }

            // Falls back to the shared EmptyTexture, so the mesh can still be drawn before any
            // image exists.
            if (_textureId == 0)
                GL.BindTexture(TextureTarget.Texture2D, HelperOGL.EmptyTexture);
            else
                GL.BindTexture(TextureTarget.Texture2D, _textureId);
        }

        public bool NeedMeshUpdate
        {
            get => _needMeshUpdate;
            set
            {
                if (value == _needMeshUpdate)
                    return;
                _needMeshUpdate = value;
            }
        }

        /// <summary>
        /// If a build is pending, its continuation sees the cancelled token and sets NeedMeshUpdate
        /// back to true. A cancelled build therefore comes back on a later Render.
        /// </summary>
        public void CancelMeshUpdate()
        {
            NeedMeshUpdate = false;

            if (_meshCancelTokenSource != null)
            {
                _meshCancelTokenSource.Cancel();
            }
        }

        private void UpdateMesh()
        {
            if (DontNeedAnymore)
                return;
            if (!NeedMeshUpdate)
                return;

            NeedMeshUpdate = false;

            // Unlike the texture path, the continuation below re-raises the flag for any cancelled
            // build, current or not.
            if (_meshCancelTokenSource != null)
            {
                _meshCancelTokenSource.Cancel();
            }
            _meshCancelTokenSource = new CancellationTokenSource();
            var canceltoken = _meshCancelTokenSource.Token;

            var createmeshtask = Task.Run(() =>
            {
                // The token is passed on so the mesh builder can stop early.
                var mesh = TileMesh.CreateShapeMesh(_area, _segments, _mapControlQvx1, canceltoken);
                return mesh;
            }, canceltoken);

            createmeshtask.ContinueWith((task) =>
            {

                if (canceltoken.IsCancellationRequested)
                {
                    NeedMeshUpdate = true;
                    return;
                }
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    // A null mesh is dropped, and the flag stays false, so no rebuild is
                    // requested.
                    if (task.Result != null)
                    {
                        _hasNewVertexBuffer = true;
                        _vertexBuffer = task.Result;
                        _mapControlQvx1.RequestRenderLoop(eRenderLoopFlags.TileMeshCreated);
                    }
                }
            });
        }

        private void UpdateVertexArray(ShaderProgram shaderprogram)
        {
            // A newly arrived buffer invalidates the current vertex array, which is released
            // before one is built from the new buffer.
            if (_hasNewVertexBuffer)
            {
                _hasNewVertexBuffer = false;
                HelperOGL.DeallocateVertexArray(ref _vertexArray);
            }
            if (_vertexArray != null)
                return;

            // Interleaved layout with a 32-byte stride: three position floats at offset 0, three
            // normal floats at 12, and two texture coordinates at 24, so 8 floats × 4 bytes = 32.
            _vertexArray = new VertexArray<TextureVertexNormal>(_vertexBuffer, new[]
            {
                new VertexAttribute("vertex", 3, VertexAttribPointerType.Float, 32, 0, false),
                new VertexAttribute("normal", 3, VertexAttribPointerType.Float, 32, 12, false),
                new VertexAttribute("tex_uv", 2, VertexAttribPointerType.Float, 32, 24, false),
            });
            // Binds the named attributes against the given shader program.
            _vertexArray.CreateArray(shaderprogram);
        }
    }
}
