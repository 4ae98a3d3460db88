/*
 * Turns an object that carries an article number into the matching SjY version by trying known
 * version types in order. It falls back to the OEM configuration's None version.
 */
using BelviVo;

using System;
using System.Collections.Generic;
using LanraVia.Bbx ;

namespace Wj
{

	public partial class jjm
	{

		public delegate void XbI(SjY version);

		public static List<SjY> DQF()
		{
			return QvxApp.OemConfig.AllQvxVersions;
		}

		public static SjY kQl(object a)
		{
			if(a==null) return ((g77)QvxApp.OemConfig).None;

			var versionTypes = new List<System.Type>() {
				typeof(Beg),
				typeof(Bo3),
				typeof(bo4),
				typeof(Erx_780),
				typeof(BoW),
				typeof(gji),
				typeof(Ija),
				typeof(gji),
				typeof(wjv) } ;

			// Each type is created through its parameterless constructor. The first one whose
			// QvArticleNo matches under jjF.r9m is initialized from a through E1hi and returned.
			foreach (var versionType in versionTypes)
			{
				var candidate = Activator.CreateInstance(versionType) as SjY;
				if(jjF.r9m(candidate.QvArticleNo, ((Uc)a).QvArticleNo))
				{
					candidate.E1hi((Uc)a);
					return candidate;
				}
			}
			return ((g77)QvxApp.OemConfig).None;
		}

        public static bool iQQ(object a, object b)
        {
			if(a==null) return false;
			if(b==null) return false;
			// Compares by ToString text, so different objects with the same text count as equal.
			return a.ToString()==b.ToString() ;
        }
	}
}
