/*
 * Serves web tiles for a map item and caches its Flags. ApplyChange builds a new WebTileManager
 * only when the Flags change, and every other change goes straight to the base source.
 */
using System;
using LanraVia.Db;
using LanraVia.Tiles;


namespace SylaNor.Maps.Source
{
	public class WebTileReader : MercatorTileMapSource
	{
		private int _flags;

		public override void Init(IMarkEx mark, IMapControlQvx1 mp, LanraVia.ReportProgressDelegate reportProgress)
		{
			MapItem mi = (MapItem)mark.Mark;
			_flags = mi.Flags;
			// This must be stored before SetupTileManager runs, because that method passes it to
			// the new WebTileManager.
			_reportProgress = reportProgress;

			SetupTileManager(mi);

			base.Init(mark, mp, reportProgress);


		}

		/// <summary>
		/// Similar to init
		/// </summary>
		public override void ApplyChange(IMarkEx mark, LanraVia.Db.WhatsChanging what)
		{
			MapItem mi = (MapItem)mark.Mark;

			if (mi.Flags == _flags)
			{
				base.ApplyChange(mark, what);
				return;
			}

			_flags = mi.Flags;

			SetupTileManager(mi);

			base.ApplyChange(mark, what);
		}

		private void SetupTileManager(MapItem mi)
		{
			ViewModel vm=null;
			if (mi.UseCache)
				vm = ((IDbOperations)BelviVo.QvxApp.DatabaseFactory).GetTileCache(mi);

			Setloader( new WebTileManager(mi, vm, _reportProgress, false));
		}

		public WebTileReader()
		{
			Wj.RJo.KP9YRz();

		}//*** ctor() ***



	}//*** class WebTileReader ***
}
