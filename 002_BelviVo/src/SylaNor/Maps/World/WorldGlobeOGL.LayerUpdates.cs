/*
 * Keeps the globe's layers, meshes and render state in step with changes to marks and layers, and
 * feeds mouse positions to the dashboard. Incoming marks are matched to layers by comparing
 * RecordPositionInTable. Each entry point finishes by calling RequestRenderLoop with flags naming
 * the work to redo. AddPyramidLayer may call ChangeWorldmode, which sets WorldShape and
 * DrawInMap.WorldShape. RecreateRenderObjects sizes its axis cross from WorldShape.Radius, so it
 * relies on a shape having been set.
 */
using Newtonsoft.Json.Linq;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia.Db;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Threading;
using LanraVia.Maps;
using LanraVia.Geo;
using LanraVia.Dems;
using Wj;
using SylaNor.Maps;
using SylaNor.Maps.World.Shape;
using static LanraVia.PublicInterfaces.AppManagementBase;




namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        #region global variables

        public Coordinate GeoMouse

        {
            get => _geoMouse;
            set
            {
                // The altitude step gets the incoming coordinate before it is stored, then the
                // dashboard receives the current cursor together with the new mouse position.
                UpdateObserverGeoMouseAlt(value);
                _geoMouse = value;
                _mapDashboard.SetData(DashElement.Mouse, _geoCursor, _geoMouse);
            }
        }


        void UpdateObserverGeoMouseAlt(Coordinate geoMouse)  //sets the altitude to the ground level below the mouse
        {
            bool isDem;
            // Only the first DEM reader is consulted, and with no DEMs loaded the coordinate is
            // left as it is.
            IDemReader master = Layer.Dems?.FirstOrDefault();

            if (master == null)
            {
                return;
            }

            // isDem reports whether a DEM covered the point, and only then is TnE called with the
            // looked-up altitude.
            var worldAltitude = DemTools.GetSingleAlt(geoMouse.WorldPoint(), geoMouse.DegPt, master, out isDem);

            if (isDem)
            {
                TnE(geoMouse, worldAltitude);   //ground level when hovering over a DEM 
            }
        }
        #endregion


        public void Y1P3(WhatsChanging whats, Selection sel)
        {
            {
                // The flag stays true while each matched layer is updated and is cleared before
                // the single RequestRenderLoop call below.
                _ignoreRenderEvents = true;

                foreach (var mark in sel)
                {
                    // Marks that match no layer are skipped silently.
                    var layer = Layer.Find(l => l.MarkEx?.RecordPositionInTable == mark.RecordPositionInTable);

                    if (layer != null)
                    {
                        KvT(layer, mark, whats);
                    }
                }

                _ignoreRenderEvents = false;

                // QmvChanged adds CaliOrShapeChanged to LayerDirty. MeshChanged invokes dhv,
                // rebuilds the meshes and asks only for Render. Any other change requests only
                // LayerDirty.
                if (whats == WhatsChanging.QmvChanged)
                {
                    RequestRenderLoop(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.CaliOrShapeChanged);
                }
                else if (whats == WhatsChanging.MeshChanged)
                {
                    dhv?.Invoke();
                    CreateGlobeMesh();
                    RequestRenderLoop(eRenderLoopFlags.Render);
                }
                else
                {
                    RequestRenderLoop(eRenderLoopFlags.LayerDirty);
                }
            }
        }

        void UpdateAllLayers()
        {
            foreach (var layer in Layer)
            {
                Qve(layer);
            }
        }

        void CreateGlobeMesh()
        {
            foreach (var mapLayer in Layer)  //update al globe layers, reprojecttion may have been changed
            {
                // Layers in any other mesh mode are not rebuilt here.
                if (mapLayer.Meshmode == Wj.Meshmodes.GpuIncrementalTriangulationMesh) mapLayer.CreateMesh();
            }

        }

        bool IsMarkLoaded(IMarkEx examinedMark) //Is the examined mark already loaded
        {
            // A null mark returns false without scanning the layers.
            if (examinedMark == null) return false;

            foreach (var layer in Layer)
            {
                if (wvB(layer, examinedMark)) return true;
            }

            return false;
        }

        public void ModifyMapObjects(params IMarkEx[] maps) //updates the layers of the given marks
        {
            foreach (var map in maps)
            {
                var mapLayer = Layer.Find(l => l.MarkEx?.RecordPositionInTable == map.RecordPositionInTable);

                if (mapLayer == null) continue;

                if (mapLayer is IQmvReader qmvReader)
                {
                    Jvz(qmvReader, map);

                    // For QMV layers, after Jvz applies the mark, a true result from Svc skips jLX
                    // for that layer.
                    if (Svc(Ovp(mapLayer))) continue;
                }

                jLX(new[] { mapLayer });
            }

            // When JvV returns null, jLX runs on every layer that has a mark, and then a new root
            // source built from qn8 is added through AddPyramidLayer.
            if (JvV(Layer) == null)
            {
                foreach (var layer in Layer.Where(l => l.MarkEx != null))
                {
                    jLX(new[] { layer });
                }

                var rootLayer = MapSourceFactory.CreateMapSource((MapEx)qn8(), this);
                AddPyramidLayer(rootLayer);
            }

            // The out flag selects the path: when it is false, _globe goes through vn9 and the
            // meshes are rebuilt; when it is true, only the visible tiles are refreshed.
            _mainLayer.z19I(out var mainLayerClosed);

            if (!mainLayerClosed)
            {
                vn9(_globe);
                CreateGlobeMesh();
                RequestRenderLoop(eRenderLoopFlags.LayerDirty);
            }
            else
            {
                RequestRenderLoop(eRenderLoopFlags.UpdateVisibleTiles);
            }

            Lva(Yvm());

            dhv?.Invoke();
        }



        public List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes mFilter)  //returns all loaded marks matching the datatype filter
        {
            var marks = new List<IMarkEx>();

            // Sorting by DrawOrder makes the returned list follow the draw order.
            foreach (var layer in Layer.OrderBy(l => l.DrawOrder))
            {
                if (layer.MarkEx == null) continue;

                // A filter of MarkerLine_Case_GeoArea, or the raw value 1024, is treated as
                // GeoArea. A layer passes only when every flag bit of its datatype is set in dt.
                var dt = (int)mFilter == (int)EnumsConsts.eDatatypes.MarkerLine_Case_GeoArea || (int)mFilter == 1024 ? EnumsConsts.eDatatypes.GeoArea : mFilter;
                if (!dt.HasFlag(layer.MarkEx.Datatype)) continue;
                {

                    // A QMV reader adds all of its entries, and line or area layers add one mark
                    // per render object. Every other layer adds its own mark.
                    if (layer is IQmvReader)
                        marks.AddRange((layer as IQmvReader).AllQmvAsMarkEx);
                    else
                    {
                        if (layer.MarkEx.Datatype == EnumsConsts.eDatatypes.GeoArea ||
                            layer.MarkEx.Datatype == EnumsConsts.eDatatypes.MarkerLine_Case_GeoArea || layer.MarkEx.Datatype == EnumsConsts.eDatatypes.MarkerLine)
                        {
                            var submarks = RenderObjectTools.GetMarks(layer.RenderObjectsWorld);   //creat MarkExs for each segment
                            marks.AddRange(submarks);

                        }

                        else
                        {

                            marks.Add(layer.MarkEx);  //all other layers
                        }
                    }
                }
            }

            return marks;
        }


        public void AddPyramidLayer(FbB pyramidLayer)
        {
            if (_mainLayer != null)
            {
                // In FlatXYPlane, a new layer that already has DrawOrder 0 also goes down the jLX
                // branch. Otherwise DrawOrder is shifted, so an order of 2 with Pnk returning 5
                // becomes 7.
                if (Worldmode == Worldmodes.FlatXYPlane && qPG(_mainLayer)) pyramidLayer.DrawOrder = 0;

                if (Worldmode == Worldmodes.FlatXYPlane && pyramidLayer.DrawOrder == 0)
                    jLX(new[] { _mainLayer });
                else
                    pyramidLayer.DrawOrder += Pnk(Layer);
            }

            QLm(new[] { pyramidLayer });

            // A non-zero XnQ result only refreshes tiles. Zero rebuilds the world shape and moves
            // the camera, either to a defined map detail or to the main layer's area.
            if (XnQ(pyramidLayer) != 0)
            {
                RequestRenderLoop(eRenderLoopFlags.UpdateVisibleTiles);
            }
            else
            {
                ChangeWorldmode();

                if (_currentMapDetail != null && _currentMapDetail.IsDef)
                    CurrentMapDetail = _currentMapDetail;
                else
                    ShowMainLayerArea();
            }

            xnb(pyramidLayer);
        }



        void ChangeWorldmode()
        {
            _level = 0;   //force Main.PHM to be reloaded

            // Modes other than In3D and FlatXYPlane keep the previous WorldShape, but DrawInMap
            // and the render flags are still updated.
            if (Worldmode == Worldmodes.In3D) WorldShape = new Globe3D(_mainLayer);
            else if (Worldmode == Worldmodes.FlatXYPlane) WorldShape = new Flat3DNoAlt(_mainLayer);

            DrawInMap.WorldShape = WorldShape;  //Scheme is independant       

            RequestRenderLoop(eRenderLoopFlags.Resize | eRenderLoopFlags.CreateGlobe | eRenderLoopFlags.CaliOrShapeChanged);
        }


        void RecreateRenderObjects()
        {
            // Each object is removed and disposed before its replacement is added. The cross is
            // sized at 1.1 times the radius, so a radius of 1 gives 1.1.
            _renderObjectsWorld.Remove(_xyz);
            _xyz?.Dispose();
            _xyz = new XYZIndicator(WorldShape.Radius * 1.1f); //for Cross
            _renderObjectsWorld.Add(_xyz);
            QnI(_xyz, true);   //and turn on   //XYZ cross axis

            _renderObjectsWorld.Remove(_globe);
            _globe?.Dispose();
            _globe = new Globe(this);
            _renderObjectsWorld.Add(_globe);

            // Removing first avoids adding DrawInMap twice when this method runs again.
            _renderObjectsWorld.Remove(DrawInMap);
            _renderObjectsWorld.Add(DrawInMap);  //all session graphic objects from Scheme must be here
        }


        void ShowMainLayerArea()
        {
            // The cast throws InvalidCastException if Ovp returns something other than a
            // LocationArea.
            var area = (LocationArea)Ovp(_mainLayer);
            OnCameraPropertyChangeCoord(CameraProperty.ShowArea, new object[] { area });
        }


        /// <summary>
        /// The screen point is halfway across Width, offset by paH, and half of La8, offset by kaB,
        /// and ScreenToWorld converts it.
        /// </summary>
        Vector3 WorldCenterScreen => ScreenToWorld(_vpRect.paH() + _vpRect.Width / 2, _vpRect.kaB() + _vpRect.La8() / 2);
    }

}
