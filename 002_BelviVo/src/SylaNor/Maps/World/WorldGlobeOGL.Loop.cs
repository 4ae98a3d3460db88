using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using SylaNor.Maps.Source;

namespace SylaNor.Maps.World
{
    /// <summary>
    /// The steps of the render loop; all run on the render thread, which owns the GL context.
    /// </summary>
    public partial class WorldGlobeOGL
    {
        void IRenderLoopMouse() => OnMouseMove();

        void IRenderLoopKey() => DoKeyEvents();

        /// <summary>
        /// Builds the world shape for the main layer, the globe and the other world objects, and
        /// shows the main layer when the camera has no position yet.
        /// </summary>
        void IRenderLoopGlobeCreate()
        {
            if (_mainLayer == null)
                return;
            if (WorldShape == null)
            {
                ChangeWorldmode();
                return;
            }
            RecreateRenderObjects();
            IRenderLoopResize();
            if (CamPosition == Vector3.Zero)
                ShowMainLayerArea();
            IRenderLoopVisibleTilesUpdate();
        }

        void IRenderLoopResize()
        {
            SetupViewport();
            CalcFrustrum();
        }

        /// <summary>
        /// Takes a new camera position: matrices, tile level, the objects that depend on the view.
        /// </summary>
        void IRenderLoopCamChanged()
        {
            if (WorldShape == null)
                return;
            CalcFrustrum();
            var level = WorldShape.T1id(CameraProperty.TileLevel, CurrentCameraPosition);
            if (level is int l)
                _level = l;
            _tileLevel = _level;
            UpdateCamera();
            UpdateRenderObjects();
        }

        void IRenderLoopResolutionChanged()
        {
            UpdateMapDetailFromCurrentMinMaxLonLat();
            ReloadMapDetailFromXYpos();
            _needResolutionCalc = false;
        }

        /// <summary>
        /// Chooses the tiles of the main layer that cover the view at the current level: the
        /// layer's parts are split into quarters down to the level, and only quarters inside the
        /// view are kept.
        /// </summary>
        void IRenderLoopVisibleTilesUpdate()
        {
            if (_globe == null || _mainLayer == null)
                return;
            LocationArea view = MapSourceExtensions.ScreenBoundsToArea(_mainLayer, CurrentMapDetail);
            var tiles = new Dictionary<string, LocationArea>();
            var todo = new Stack<LocationArea>(_mainLayer.GetTileAreas());
            while (todo.Count > 0)
            {
                var tile = todo.Pop();
                if (view != null && view.Unit == tile.Unit && !tile.IsIntersecting(view))
                    continue;
                if (tile.Level < Math.Min(_level, _mainLayer.MaxLevel))
                {
                    foreach (var quarter in new[] { tile.QuadNorthWest, tile.QuadNorthEast, tile.QuadSouthWest, tile.QuadSouthEast })
                    {
                        quarter.Level = tile.Level + 1;
                        quarter.Unit = tile.Unit;
                        todo.Push(quarter);
                    }
                    continue;
                }
                tiles[tile.Level + "_" + tile.West + "_" + tile.North] = tile;
            }
            _globe.ChangeTiles(tiles, out int added);
            _countTiles = tiles.Count;
            if (added > 0)
                SetRenderLoopFlag(eRenderLoopFlags.Render);
        }

        void IRenderLoopTilesRedraw()
        {
            _globe?.UpdateTextures();
            SetRenderLoopFlag(eRenderLoopFlags.Render);
        }

        void IRenderLoopScaleFactorChanged()
        {
            UpdateRenderObjects();
        }

        /// <summary>
        /// A calibration or the world shape changed: the tiles are built again.
        /// </summary>
        void DemoCali()
        {
            _globe?.Dispose();
            IRenderLoopVisibleTilesUpdate();
        }

        /// <summary>
        /// Copies the frame for an export and wakes the waiting export.
        /// </summary>
        void IRenderLoopRenderBuffer()
        {
            Render();
            _exportBuffer = Wj.ABj.u6A(_vpRect.Width, _vpRect.Height);
            _exportWaiter?.Set();
        }

        void IRenderLoopFinished()
        {
            ClearRenderObjects();
            _globe?.Dispose();
            EmptyOglTrash();
        }

        /// <summary>
        /// Draws one frame: the world objects with the camera, those marked RenderLast after the
        /// others, then the screen objects in pixels.
        /// </summary>
        void Render()
        {
            EmptyOglTrash();
            GL.ClearColor(0, 0, 0, 0);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.Enable(EnableCap.DepthTest);

            var worldParams = new List<Tuple<string, object>>
            {
                Tuple.Create<string, object>("projection_matrix", _projWorld),
                Tuple.Create<string, object>("modelview_matrix", _viewWorld)
            };
            var world = _renderObjectsWorld.ToList();
            RenderObjectTools.Render(world, worldParams, false);
            foreach (var layer in Layer)
                RenderObjectTools.Render(layer.RenderObjectsWorld, worldParams, false);
            foreach (var layer in Layer)
                RenderObjectTools.Render(layer.RenderObjectsWorld, worldParams, true);
            RenderObjectTools.Render(world, worldParams, true);

            var screenParams = new List<Tuple<string, object>>
            {
                Tuple.Create<string, object>("projection_matrix", _projScreen),
                Tuple.Create<string, object>("modelview_matrix", _viewScreen)
            };
            foreach (var renderObject in _renderObjectsScreen.ToList())
                renderObject.Render(screenParams);

            _worldControl.DoneRender();
            _rendered = true;
        }
    }
}
