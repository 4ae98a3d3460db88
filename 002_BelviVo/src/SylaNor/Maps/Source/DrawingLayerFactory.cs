using ErxWin;
using LanraVia;
using LanraVia.Db;
using SylaNor.Maps.Source;
using SylaNor.Maps.Source.Covid19;
using InternalLayer = LanraVia.Db.EnumsConsts.InternalLayer;

namespace SylaNor.Maps.Source
{
  internal class DrawingLayerFactory
  {
		public static VectorMapSource GetDrawingLayer(object mark)
		{
			// Every caller must pass an IMarkEx, since the cast throws otherwise; the
			// internal-layer checks run first and work on any such item, while only a DrawingEx
			// reaches the source checks.
			IMark innerMark = (IMark)((IMarkEx)mark).Mark;

			if (StandardMaps.IsInternalLayer(innerMark, InternalLayer.MapGrid))
			{
				return new MapGrid();
			}
			if (StandardMaps.IsInternalLayer(innerMark, InternalLayer.DayNightTerminator))
			{
				return new DayNightTerminator();
			}
			if (StandardMaps.IsInternalLayer(innerMark, InternalLayer.WeatherIcons))
			{
				return new WeatherIconsLayer();
			}
			if (StandardMaps.IsInternalLayer(innerMark, InternalLayer.Vbo))
			{
				return new DrawingLayerVbo();
			}
			if (StandardMaps.IsDebugInfo(innerMark))
			{
				return new DebugInfoLayer();
			}

			DrawingEx drawingEx = mark as DrawingEx;
			if (drawingEx == null)
			{
				return null;
			}

			string source = (string)((IMark)drawingEx.Mark).Source;
			if (string.IsNullOrEmpty(source))
			{
				return new DrawingLayerSkia();
			}
			// The case-statistics check comes before the web-address test, so matching content
			// gets its overlay even when its source is a web address.
			if (GlobalCasesLayer.CheckContent(drawingEx.Mark))
			{
				return new GlobalCasesLayer();
			}
			// A source that is not a web address falls back to the default raster drawing.
			if (!source.IsWebUrl())
			{
				return new DrawingLayerSkia();
			}
			return new KmlGpxLayer();
		}

		public DrawingLayerFactory()
		{
		}
  }
}
