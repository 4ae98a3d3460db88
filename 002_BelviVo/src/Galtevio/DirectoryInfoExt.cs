using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Galtevio
{
	public static class DirectoryInfoExt
	{
		/// <summary>
		/// The files matching any of the patterns, each file once.
		/// </summary>
		public static IEnumerable<FileInfo> GetFiles(this DirectoryInfo @this, string[] patterns, SearchOption option) {
			return patterns
				.SelectMany(p => @this.GetFiles(p, option))
				.GroupBy(f => f.FullName)
				.Select(g => g.First());
		}
	}
}
