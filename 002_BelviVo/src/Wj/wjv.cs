/*
 * Defines a gji variant with its own fixed name and article number. The limits, version numbers
 * and permission checks come from gji.
 */
namespace Wj
{
	public class wjv:gji
	{
		private readonly string _name;
		private readonly string _articleNo;
		public override string Name {  get { return _name ; } }
		public override string QvArticleNo {  get { return _articleNo ; } }

		public override string ToString()
		{
			return Name + string.Format (": {0}", a1hc()?.C90());
		}

		public wjv():base()
		{
			_name = "00ErxWin" ;
			_articleNo = "9.0.08.02x-named" ;
		}

	}
}
