/*
 * Describes a version that allows every datatype and Qjd category, with a fixed limit of 99
 * databases, version 9.9, and an article number chosen by platform. wjv derives from it.
 */
using LanraVia;

namespace Wj
{
	public class gji:tja
	{
		private readonly int _maxCountDbs;
		private readonly int _majorVersion;	public override int o1hq(){return _majorVersion;}
		private readonly int _minorVersion;	public override int s1hp(){return _minorVersion;}
		private readonly string _name;
		private readonly string _articleNo;	public override string Name   { get { return _name ; }}
		public override string QvArticleNo { get { return _articleNo ; }}


		public static string kQd()
		{
			   if (LanraVia.PlatformDependant.IsAndroid) return "99999999-0001-0024-0001";
			else return "99999999-0001-0048-0001";
		}

		public override int MaxCountDbs {  get { return _maxCountDbs ; } }

		public override bool y1hd(string a)
		{
			return true;
		}

		public override bool y1hd(Qjd a)
		{
			return true;
		}

		public override string ToString()
		{
			// If a1hc() returns null, string.Format writes an empty value after the colon.
			return Name + string.Format (": {0}", a1hc()?.C90());
		}

		public gji():base()
		{
			_maxCountDbs = 99;
			_majorVersion = 9;
			_minorVersion = 9;
			_name = ("GWeb");
			// kQd gives a different article number on Android, and jjm.kQl matches this value.
			_articleNo = kQd();
		}
	}

}
