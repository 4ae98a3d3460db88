using System;
using System.Collections.Generic;

namespace Galtevio
{
	/// <summary>
	/// Compares runs of digits by their number and the other text by character, so "img-2" sorts
	/// before "img-10".
	/// </summary>
	public class NaturalStringComparer : IComparer<string>
	{
		readonly StringComparison comparison;

		public NaturalStringComparer(bool ignoreCase) {
			comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		}

		public int Compare(string x, string y) {
			if(x == null || y == null)
				return x == null ? (y == null ? 0 : -1) : 1;

			int ix = 0, iy = 0;
			while(ix < x.Length && iy < y.Length) {
				if(char.IsDigit(x[ix]) && char.IsDigit(y[iy])) {
					int sx = ix, sy = iy;
					while(ix < x.Length && char.IsDigit(x[ix])) ix++;
					while(iy < y.Length && char.IsDigit(y[iy])) iy++;

					// Leading zeros do not count; the longer run of significant digits is larger.
					string nx = x.Substring(sx, ix - sx).TrimStart('0');
					string ny = y.Substring(sy, iy - sy).TrimStart('0');
					int res = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.CompareOrdinal(nx, ny);
					if(res != 0)
						return res;
				} else {
					int res = string.Compare(x, ix, y, iy, 1, comparison);
					if(res != 0)
						return res;
					ix++;
					iy++;
				}
			}
			return (x.Length - ix).CompareTo(y.Length - iy);
		}
	}
}
