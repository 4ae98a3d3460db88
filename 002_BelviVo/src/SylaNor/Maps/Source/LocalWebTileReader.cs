/*
 * Serves map tiles for a map item through a LocalWebTileManager built from that item. Init and
 * ApplyChange install the manager with Setloader before calling the base source.
 */
using LanraVia.Db;
using LanraVia.Tiles;


namespace SylaNor.Maps.Source
{
	public class LocalWebTileReader : MercatorTileMapSource
	{
		private string _url;

		public override void Init(IMarkEx mi, IMapControlQvx1 m, LanraVia.ReportProgressDelegate rp)
		{
			MapItem map = (MapItem)mi.Mark;
			_url = map.Url;
			_reportProgress = rp;

			SetupTileManager(map);
			base.Init(mi, m, rp);
		}

		/// <summary>
		/// Similar to init
		/// </summary>
		public override void ApplyChange(IMarkEx mark, LanraVia.Db.WhatsChanging what)
		{
			string newurl = ((MapItem)mark.Mark).Url;
			// A new manager is built only when the Url differs from the one cached by Init, so
			// edits that keep the Url reuse the current loader.
			if (newurl != _url)
			{
				_url = newurl;
				SetupTileManager((MapItem)mark.Mark);
			}
			base.ApplyChange(mark, what);
		}

		private void SetupTileManager(MapItem map)
		{
			LocalWebTileManager mq;
			mq = new LocalWebTileManager(map);

			Setloader(mq);
		}

		public LocalWebTileReader()
		{
			Wj.RJo.KP9YRz();

		}//*** ctor() ***



	}//*** class LocalWebTileReader ***
}
