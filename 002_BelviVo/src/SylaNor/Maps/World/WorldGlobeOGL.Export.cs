/*
 * Exports the globe view as an image, either by capturing the current rendered frame or by working
 * out a geographic area and handing it to ExportWorld. For a current-view export, the page size
 * comes from the viewport, and the render loop is asked to save its renderbuffer through a flag
 * while this method waits on an event before passing _exportBuffer on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Tiles;
using BelviVo;
using BelviVo.UI;
using SylaNor.Maps.Export;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        /// <summary>
        /// Levels are numbered from fully outside (0) to fully inside (3), so results can be
        /// compared by value.
        /// </summary>
        internal enum eVisibilityCheckResult
        {
            fulloutside = 0,
            partially = 1,
            fullinsidealmost = 2,
            fullinside = 3
        }

        private struct sAnimation
        {
            internal int Mode;
            internal OpenTK.Vector3 RotationAxis;
            internal OpenTK.Vector3 RotationCenter;
            internal OpenTK.Vector3 TranslationDelta;
            internal float RotationAngle;
        }

        /// <summary>
        /// When prepare is true, only the page layout is filled in and no pixels are captured.
        /// </summary>
        public async Task ExportMapAsync(MapExportParameter parameter, bool prepare)
        {
            parameter.Error = null;
            parameter.Status = ExportStatus.Preparing;

            if (parameter.What == ExportWhat.CurrentView)
            {
                ((Preparation) parameter.Prepare).Pages = new List<Preparation.Page>
                {
                    new Preparation.Page {out_pixel_w = _vpRect.Width, out_pixel_h = _vpRect.GetHeight()}
                };

                if (prepare)
                    return;

                // The waiter is created before the flag is raised, and WaitOne then blocks the
                // calling thread until the event is set.
                _exportWaiter = new AutoResetEvent(false);
                SetRenderLoopFlag(eRenderLoopFlags.SaveRenderbuffer);

                _exportWaiter.WaitOne();

                ((Preparation) parameter.Prepare).ProcessTileAction(_exportBuffer, 0, 0, 0, null);

                parameter.Status = ExportStatus.Success;
                return;
            }

            LocationArea area = (LocationArea) parameter.AreaWgs;

            if (area == null)
            {
                // A fallback area is only derived when the caller supplied none: the map detail is
                // scaled by 0.95, the selection box by 1.2, and SelectWithRectangle throws because
                // it has none.
                if (parameter.What == ExportWhat.CurrentMapDetail)
                    area = (LocationArea) CurrentMapDetail.Scale(0.95, false);
                else if (parameter.What == ExportWhat.CurrentSelection)
                    area = (LocationArea) QvxApp.CommandManager.Selection.BoundingBox.Scale(1.2, true);
                else if (parameter.What == ExportWhat.SelectWithRectangle)
                    throw new Exception();
                else if (parameter.What == ExportWhat.MainmapExtents)
                {
                    // With no visible map both become null, and the area then fails the validity
                    // check below.
                    parameter.FirstMapVisible = (IMarkEx) Layer.FirstVisibeMap?.MarkEx;
                    area = (LocationArea) Layer.FirstVisibeMap?.Boundingbox;
                }
            }

            // The chosen area is used as it is; an invalid or missing area, such as no visible
            // map, falls back to the main layer's bounds alone.
            if (LocationArea.IsValid(area))
                parameter.AreaWgs = area;
            else
                parameter.AreaWgs = (LocationArea) _mainLayer.Boundingbox;

            // The prepare flag passes through, so ExportWorld decides whether to only plan or to
            // render.
            await new ExportWorld(this).Run(parameter, prepare);
        }
    }
}
