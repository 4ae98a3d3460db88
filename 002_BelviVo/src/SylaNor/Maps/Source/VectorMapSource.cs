/*
 * Shows the entities of a drawing on the map through a WaysRenderer, lets the user pick them with
 * the mouse, and holds a fixed set of sample styles. Init creates the renderer and registers it
 * with the world render objects. It then runs a full ApplyChange, which passes each drawing entity
 * to the renderer and asks the map control for a render loop. HitTest checks a picked area against
 * the layer's box, then against each entity's segment, and marks any hit entity as selected in the
 * renderer. SampleStyles builds all its styles once, in its static constructor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LanraVia.Qmv;
using SylaNor.Maps.Scene;
using PointF = SkiaSharp.SKPointI;

using SylaNor.Maps.World;
using Eto.Forms;
using LanraVia.Db;
using LanraVia;


namespace SylaNor.Maps.Source
{
   public class DrawingLayerVbo : VectorMapSource
   {
      /// <summary>
      /// Created in Init and used by ApplyChange and HitTest, so neither may run before Init.
      /// </summary>
      protected WaysRenderer _renderer;

      /// <summary>
      /// The zoom range comes from the main layer, so this source can't be visible at other levels.
      /// </summary>
      public override int MinLevel
      {
         [MethodImpl(MethodImplOptions.NoInlining)]
         get { return this._mainLayer.MinLevel; }
      }

      public override int MaxLevel
      {
         [MethodImpl(MethodImplOptions.NoInlining)]
         get { return this._mainLayer.MaxLevel; }
      }

      /// <summary>
      /// HitTest uses this box to reject a picked area before testing each entity.
      /// </summary>
      public override LanraVia.Geo.LocationArea Boundingbox
      {
         [MethodImpl(MethodImplOptions.NoInlining)]
         get { return this.MarkEx.BoundingBox; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public DrawingLayerVbo()
      {
         this.DrawOrder = 12000;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public override void Init(LanraVia.Db.IMarkEx mE, IMapControlQvx1 mapControl, LanraVia.ReportProgressDelegate ReportProgress)
      {
         // The renderer must exist before the full ApplyChange below, which calls into it;
         // AddIfNotExists keeps a second Init from registering it twice.
         this._renderer = new WaysRenderer(mapControl);
         RenderObjectTools.AddIfNotExists(this.RenderObjectsWorld, this._renderer);

         base.Init(mE, mapControl, ReportProgress);
         // Loads the renderer with every entity once base initialisation has run.
         this.ApplyChange(this.MarkEx, WhatsChanging.Everything);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public override void ApplyChange(LanraVia.Db.IMarkEx mE, WhatsChanging whatsChanging)
      {
         // Visibility is refreshed on every change kind, including those that add nothing to the
         // renderer.
         this.Visible = !mE.Hidden;

         var drawingEx = mE as DrawingEx;

         if (whatsChanging == WhatsChanging.Everything)
         {
            // A full change calls Iyi, then iy6 for every entity, then MarkAllInView. An additive
            // change only calls jys per entity, and other change kinds skip the renderer entirely.
            this._renderer.Iyi();
            foreach (var drawingEntity in drawingEx.DREs)
            {
               this._renderer.iy6(drawingEntity, 1f, 0);
            }
            this._renderer.MarkAllInView();
         }
         else if (whatsChanging == WhatsChanging.Additively)
         {
            foreach (var drawingEntity in drawingEx.DREs)
            {
               this._renderer.jys(drawingEntity, 1f, 0);
            }
         }
         base.ApplyChange(mE, whatsChanging);

         // A render is requested on every change so the map shows the new state.
         this._mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public async override Task HitTest(object parameter, List<LanraVia.Db.IMarkEx> hits)
      {
         if (parameter is LanraVia.Geo.LocationArea)
         {
            // The renderer is told of an update before any selection is set below.
            this._renderer.ApplyChange(null, LanraVia.Db.WhatsChanging.Update);

            var p = parameter as LanraVia.Geo.LocationArea;
            if (p.IsIntersecting(this.Boundingbox))
            {
               DrawingEx de = (this.MarkEx as DrawingEx);

               foreach (var drawingEntity in de.DREs)
               {
                  if (p.IsIntersecting(drawingEntity.Segment.BoundingBox))
                  {
                     // The tolerance is a fifth of the area's width, so a 10-unit area accepts
                     // points within 2 units. A point hit selects the entity and ends the search
                     // at once, so at most one point hit is ever reported.
                     if (drawingEntity.Segment.HitPoint(p.Center, p.Width / 5.0) >= 0)
                     {
                        this._renderer.ApplyChange(drawingEntity, WhatsChanging.Selection);
                        hits.Add(new DrawingEntityEx(drawingEntity, de));
                        return;
                     }

                     // Line hits don't stop the loop, so several entities can be added. MouseHit
                     // is overwritten each time and keeps the line index of the last hit.
                     int idx = drawingEntity.Segment.HitLine(p.Center, p.Width / 5.0, true);
                     if (idx >= 0)
                     {
                        this._renderer.ApplyChange(drawingEntity, WhatsChanging.Selection);
                        this.MarkEx.MouseHit = new LanraVia.Maps.MouseHit { LineIdx = idx };
                        hits.Add(new DrawingEntityEx(drawingEntity, de));
                     }
                  }
               }
            }
         }
         else if (MapSourceExtensions.IsHit(this, parameter))
         {
            hits.Add(this.MarkEx);
         }
      }


      [MethodImpl(MethodImplOptions.NoInlining)]
      protected override async Task DrawAsync(CancellationToken cancellationToken, IGraphicsRendererImg32 graphics)
      {
         var isPrinting = graphics.IsPrinting;
      }
   }

   /// <summary>
   /// Only the static constructor sets these styles, so they are ready before any of them is read.
   /// Only the red line and magenta styles set a Draworder, both 100.
   /// </summary>
   public abstract class SampleStyles
   {
      internal static SingleStyle _styleRedLine;

      internal static SingleStyle _styleLandArea;

      internal static SingleStyle _styleWaterArea;

      internal static SingleStyle _styleLineLabel;

      internal static SingleStyle _stylePoiLabel;

      internal static SingleStyle _styleGreen;
      internal static SingleStyle _styleBlue;
      internal static SingleStyle _styleBlack;
      internal static SingleStyle _styleMagenta;
      internal static SingleStyle _styleWhiteOutline;

      [MethodImpl(MethodImplOptions.NoInlining)]
      static SampleStyles()
      {
         _styleGreen = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(0, 255, 0),
            Size = 5,
            Flagstyle = 0,
         };

         _styleBlue = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(0, 0, 255),
            Size = 5,
            Flagstyle = 0,
         };

         _styleMagenta = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(178, 0, 255),
            Size = 1,
            Flagstyle = 0,
            Draworder = 100,
         };

         _styleRedLine = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(255, 0, 0),
            Size = 5,
            Flagstyle = 0,
            Draworder = 100
         };


         _styleBlack = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(0, 0, 0),
            Size = 1,
            Flagstyle = 0
         };


         // Both label styles also set Color2 and Size2: a white second colour with a smaller
         // second size beside a black main colour.
         _styleLineLabel = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(0, 0, 0),
            Color2 = LanraVia.HelperX.Rgb2Color(255, 255, 255),
            Size = 10,
            Size2 = 2,
            Flagstyle = 4
         };

         _stylePoiLabel = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(0, 0, 0),
            Color2 = LanraVia.HelperX.Rgb2Color(255, 255, 255),
            Size = 30,
            Size2 = 5,
            Flagstyle = 2
         };

         _styleLandArea = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(230, 210, 220),
            Size = 5,
            Flagstyle = 1
         };

         _styleWaterArea = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(200, 200, 240),
            Size = 5,
            Flagstyle = 1
         };

         // White with size 7, which is wider than any other line style here.
         _styleWhiteOutline = new SingleStyle()
         {
            Color = LanraVia.HelperX.Rgb2Color(255, 255, 255),
            Size = 7,
            Flagstyle = 0
         };
      }
   }
}
