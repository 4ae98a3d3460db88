using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace BelviVo
{
	public partial class Helper
	{
		/// <summary>
		/// Opens a new mail in the default mail program, addressed and filled in; nothing is sent
		/// without the user.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendEmail(string to, string subject, string body)
		{
			OpenUrl("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
		}

		/// <summary>
		/// A web address is returned as it is; a file path becomes a file URL.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToUrl(string pathOrUrl)
		{
			if (Uri.TryCreate(pathOrUrl, UriKind.Absolute, out Uri uri) && !uri.IsFile)
				return uri.AbsoluteUri;
			return new Uri(Path.GetFullPath(pathOrUrl)).AbsoluteUri;
		}
	}
}
