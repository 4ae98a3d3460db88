using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Map;
using LanraVia.Maps;
using OpenTK;
using SylaNor.Maps.Export;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;
using Wj;

namespace SylaNor.Maps
{
    /// <summary>
    /// The view of a map window: its layers, camera and render loop.
    /// </summary>
    public interface IMapControlQvx1 : IDisposable
    {
        int UniqueId { get; }

        bool Active { get; set; }

        Layers Layer { get; }

        IWorldShape WorldShape { get; }

        DrawManager DrawInMap { get; }

        Worldmodes Worldmode { get; set; }

        /// <summary>
        /// The visible area; setting it moves the camera there.
        /// </summary>
        LocationArea CurrentMapDetail { get; set; }

        Coordinate Center { get; set; }

        float Zoom { get; set; }

        float AltWorld { get; set; }

        /// <summary>
        /// View direction in degrees, 0 is north up.
        /// </summary>
        float ViewDirection { get; set; }

        /// <summary>
        /// The tile level shown.
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Width and height of the view in pixels.
        /// </summary>
        Vector2 ViewportSize { get; }

        double ResolutionMeterPerPixel { get; }

        double ResolutionDegreePerPixel { get; }

        Coordinate GeoCursor { get; set; }

        Coordinate GeoMouse { get; }

        Coordinate MyLocation { set; }

        ReportProgressDelegate ReportProgress { get; }

        event MapControlContentChangedDelegate OnContentChanged;

        /// <summary>
        /// Asks the render loop for the work the flags name; mouse and key events bring their
        /// state.
        /// </summary>
        void RequestRenderLoop(eRenderLoopFlags flags, CurrentMouseKeysStatus mouseKeysStatus = null);

        /// <summary>
        /// Releases a GL resource on the render thread at the next pass.
        /// </summary>
        void ReleaseGlResource(IDisposable glResource);

        void SetFocus();

        /// <summary>
        /// Renders the map for an export; prepare only sets up the view.
        /// </summary>
        Task ExportMapAsync(MapExportParameter parameter, bool prepare);

        /// <summary>
        /// Screen position of a world position.
        /// </summary>
        Vector2 WorldToScreen(Vector3 world);

        /// <summary>
        /// World position under a screen position.
        /// </summary>
        Vector3 ScreenToWorld(int x, int y);

        void AddLayersToView(params FbB[] newlayers);

        void RemoveLayersFromView(params FbB[] oldlayers);

        /// <summary>
        /// Adds points (waypoints, photos) to the view.
        /// </summary>
        void AddPoints(params IMarkEx[] pois);

        /// <summary>
        /// Removes points from the view.
        /// </summary>
        void RemovePoints(params IMarkEx[] pois);

        /// <summary>
        /// Removes maps from the view.
        /// </summary>
        void m1Pt(params IMarkEx[] maps);

        /// <summary>
        /// Marks shown in the view have changed.
        /// </summary>
        void Y1P3(WhatsChanging whats, Selection marks);

        List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes mFilter);
    }
}
