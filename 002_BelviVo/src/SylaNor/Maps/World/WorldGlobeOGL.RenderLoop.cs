/*
 * Runs the globe's rendering on a background task that has the world control's GL context made
 * current, looping until the cancellation token is signalled. Each pass checks the render-loop
 * flags in a fixed priority: input events first, then either globe creation or the state updates,
 * and the draw last. Most state updates sit in an else-if chain, so one pass handles only the
 * first of them that is pending. The loop blocks on _signalLoop only when _renderLoopFlag is zero.
 * On exit the flags are reset, IRenderLoopFinished runs, and a continuation cleans up the control
 * and checks the task.
 */
using Eto.Drawing;
using OpenTK;
using OpenTK.Graphics;
using BelviVo;
using BelviVo.Gps;
using BelviVo.Settings;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.OTK;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using BelviVo.UI.Maps;
using System.Drawing.Imaging;
using eto = Eto.Drawing;
using Eto.Forms;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        /// <summary>
        /// Returns at once because all work runs inside Task.Run, and the caller gets no handle to
        /// that task.
        /// </summary>
        private void RenderLoop(CancellationToken canceltoken)
        {
            Task.Run(() =>
            {
                // Done once, before any branch issues drawing calls, so every GL call in the loop
                // runs on the thread the context was made current for.
                _worldControl.MakeCurrentInThread(this);
                // As a do-while, the body runs at least once even if cancellation was requested
                // before the task started.
                do // läuft bis zum programmende
                {
                    // paintloop
                    if (ConsumeRenderLoopFlag(eRenderLoopFlags.MouseEvent))
                    {
                        // Mouse input wins over keys: if both are pending, KeyEvent is not tested
                        // and waits for a later pass.
                        IRenderLoopMouse();
                    }
                    else if (ConsumeRenderLoopFlag(eRenderLoopFlags.KeyEvent))
                    {
                        IRenderLoopKey();
                    }

                    // Globe creation excludes every state update in the same pass; those flags
                    // stay for the next pass.
                    if (ConsumeRenderLoopFlag(eRenderLoopFlags.CreateGlobe))
                    {
                        IRenderLoopGlobeCreate();
                    }
                    else
                    {
                        // Tested outside the else-if chain below, so a created tile mesh is
                        // handled even when another chain flag is pending.
                        if (ConsumeRenderLoopFlag(eRenderLoopFlags.TileMeshCreated))
                        {
                            IRenderLoopResolutionChanged();
                        }
                        if (ConsumeRenderLoopFlag(eRenderLoopFlags.Resize))
                        {
                            // Resize repeats the camera-change work itself and sets
                            // _needResolutionCalc, and it is the only place that clears a
                            // suspension set by RenderSuspendTillNextResize.
                            IRenderLoopResize();
                            IRenderLoopCamChanged();
                            if (QvxApp.Settings.Maps.TestDebug.AutoCreateTiles)
                                IRenderLoopVisibleTilesUpdate();
                            _needResolutionCalc = true;
                            if (_renderSuspendedTillNextResize)
                                _renderSuspendedTillNextResize = false;
                        }
                        if (ConsumeRenderLoopFlag(eRenderLoopFlags.UpdateVisibleTiles))
                        {
                            IRenderLoopVisibleTilesUpdate();
                        }

                        // From here only the first pending flag is handled: with CamChanged and
                        // LayerDirty both set, this pass handles CamChanged and does not test
                        // LayerDirty, which is left for a later pass.
                        if (ConsumeRenderLoopFlag(eRenderLoopFlags.CamChanged))
                        {
                            IRenderLoopCamChanged();
                            if (QvxApp.Settings.Maps.TestDebug.AutoCreateTiles)
                                IRenderLoopVisibleTilesUpdate();
                            _needResolutionCalc = true;
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.ResolutionChanged))
                        {
                            IRenderLoopResolutionChanged();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.LayerDirty))
                        {
                            _globe.UpdateTextures();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.RedrawAllTiles))
                        {
                            IRenderLoopTilesRedraw();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.QRefresh))
                        {
                            // UpdateVisibleTiles was already tested earlier in this pass, so it is
                            // set again here to take effect on a following pass.
                            _globe.Dispose();
                            IRenderLoopTilesRedraw();
                            SetRenderLoopFlag(eRenderLoopFlags.UpdateVisibleTiles);
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.CaliOrShapeChanged))
                        {
                            DemoCali();
                            IRenderLoopTilesRedraw();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.MeshDirty))
                        {
                            IRenderLoopTilesRedraw();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.ScaleFactorChanged))
                        {
                            IRenderLoopScaleFactorChanged();
                            _globe.UpdateTextures();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.UnitsChanged))
                        {
                            _mapDashboard.UpdateSettings();
                            _gpsDashboard.UpdateSettings();
                            // Assigns the cursor back to itself so the property's setter runs
                            // again after the unit change.
                            GeoCursor = _geoCursor;
                            // Find returns only the first layer that IsUnitsLayer accepts, and
                            // that layer gets a full change.
                            Wj.FbB layer = Layer.Find(IsUnitsLayer);
                            if (layer != null)
                                layer.ApplyChange(layer.MarkEx, WhatsChanging.All);
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.QmvRefresh))
                        {
                            // Unlike the units case, every layer that IsQmvLayer accepts is
                            // recalculated.
                            foreach (Wj.FbB layer in Layer.Where(IsQmvLayer))
                            {
                                layer.ApplyChange(layer.MarkEx, WhatsChanging.Calculation);
                            }
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.DashSettingsChanged))
                        {
                            _mapDashboard.Copy(QvxApp.Settings.Maps.MapDashbord);
                            _gpsDashboard.Copy(QvxApp.Settings.Maps.NaviDashbord);
                            _crossHair.Hidden = !QvxApp.Settings.Maps.MouseCrosshair;
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.SaveRenderbuffer))
                        {
                            IRenderLoopRenderBuffer();
                        }
                        else if (ConsumeRenderLoopFlag(eRenderLoopFlags.MapWindowCountChanged))
                        {
                            _mapIndex = QvxApp.MapsManager.IndexOf(UniqueId);
                            // A window that stays map index 0 keeps the shared location dashboard as it is.
                            if (QvxApp.MyLocationManager.Dashboard != null && (_mapIndex != 0 || _gpsDashboard != QvxApp.MyLocationManager.Dashboard))
                            {
                                // The old dashboard is disposed and removed from the screen
                                // objects before map index 0 takes the shared location dashboard
                                // and any other index takes MapWindowDashboard.Empty.
                                _gpsDashboard.Dispose();
                                _renderObjectsScreen.Remove(_gpsDashboard);
                                _gpsDashboard = _mapIndex == 0 ? QvxApp.MyLocationManager.Dashboard : MapWindowDashboard.Empty;
                                // Built from the viewport width and vertical centre and handed to
                                // the dashboard as its Size.
                                OpenTK.Vector3 pos = new OpenTK.Vector3(_vpRect.Width, _vpRect.CenterY(), 0);
                                _gpsDashboard.Size=(pos);
                                _gpsDashboard.Parent = this;
                                _renderObjectsScreen.Add(_gpsDashboard);
                            }
                        }
                    }

                    if (ConsumeRenderLoopFlag(eRenderLoopFlags.RenderSuspendTillNextResize))
                    {
                        // Takes precedence over Render in the same pass, so no frame is drawn
                        // until a Resize clears the suspension.
                        _renderSuspendedTillNextResize = true;
                    }
                    else if (ConsumeRenderLoopFlag(eRenderLoopFlags.Render) && !_renderSuspendedTillNextResize)
                    {
                        // The counter brackets only Render, so the frame time shown excludes the
                        // state updates above.
                        _fpsCounter.Start();
                        Render();
                        _fpsCounter.Stop();
                        _mapDashboard.SetData(DashElement.Camera, 5,  _camViewDirection,
                                          _globe.TilesCount, _tileLevel, QvxApp.Settings.Maps.LevelOffset,
                                          _fpsCounter.ToString(), CamPosition, _altWorld);
                    }

                    // bevor auf ein event gewartet wird, gucken ob evt. noch eins ansteht
                    if (_renderLoopFlag == 0)
                        _signalLoop.WaitOne();
                }
                while (!canceltoken.IsCancellationRequested);

                // Pending flags are dropped once cancellation ends the loop.
                _renderLoopFlag = eRenderLoopFlags.None;
                IRenderLoopFinished();
            }).ContinueWith(task =>
            {
                // ContinueWith runs whether the task completed or faulted, so CleanUp always
                // follows the loop before the task result is checked.
                _worldControl.CleanUp();
                HelperSystem.CheckTask(task, "");
            });
        }
    }
}
