/*
 * Reads Qmz map files. Import opens a file only to take its map description and then disposes the
 * manager. Init opens the map item's Url and keeps its QmzManager as the tile loader. Both calls
 * pass the QmzKey from the app's map settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using LanraVia.Db;
using LanraVia.Tiles;


namespace SylaNor.Maps.Source
{
	public class QmzReader : MercatorTileMapSource
	{
		public MapItem Import(string file, LanraVia.ReportProgressDelegate reportprogress)
		{
			QmzManager mgr = null;
			try
			{

				string key = BelviVo.QvxApp.Settings.Maps.QmzKey;
				// If this constructor throws, mgr stays null and the finally block skips disposal.
				mgr = new QmzManager(File.OpenRead(file), null,key, reportprogress);
				MapItem mi = (MapItem)mgr.MapInfo;
				mi.Calibration = LanraVia.Maps.Projection.CalibrationInfo.CreateDontNeedThis();
				return mi;
			}
			finally
			{
				mgr?.Dispose();
			}
		}

		public override void Init(IMarkEx mark, IMapControlQvx1 mp, LanraVia.ReportProgressDelegate reportProgress)
		{
			MapItem mit = (MapItem)mark.Mark;

			string key = BelviVo.QvxApp.Settings.Maps.QmzKey;
			// The manager is handed to Setloader before the base Init runs, so the base sees the new
			// tile provider.
			QmzManager mq =  new QmzManager(File.OpenRead(mit.Url),null, key, reportProgress);
			Setloader(mq);
			base.Init(mark, mp, reportProgress);
		}

		/// <summary>
		/// Returns the base result unchanged.
		/// </summary>
		public override List<LanraVia.Geo.LocationArea> GetTileAreas()
		{
			return base.GetTileAreas();
		}

		public QmzReader()
		{
			Wj.RJo.KP9YRz();

		}//*** ctor() ***



	}//*** class QmzReader ***
}
