/*
 * Sends license requests as HTTP POSTs and turns failed or rejected replies into exceptions.
 * SendLicenseAsync packs the device id and the assembly version into V7n JSON, then picks one of
 * two jKc targets by ok.
 */
using System;
using System.Threading.Tasks;

using LanraVia;

namespace Wj
{
	partial class P7B
	{
		static async public Task<string> ValidateLicenseInner (string query, string data)
		{
			// Only data is URI-escaped, so for example "a&b" becomes "a%26b" and cannot split the
			// formatted string; query and zKh go in unescaped.
			string url = string.Format (SJ0.Q903 (172762), query, Uri.EscapeDataString (data), zKh);

			var d = await HelperWeb.DownloadAsyncPost (SJ0.Q903 (172824), url, SJ0.Q903 (172902));
			if (! d.IsOk)
				throw new Exception (d.ErrorMessage);
			// A reply that transports fine but contains the marker text still counts as a failure,
			// and the whole body becomes the exception message.
			if (d.ResultAsString.Contains(SJ0.Q903(172972)))
				throw new Exception (d.ResultAsString);

			return d.ResultAsString;
		}

		static public async Task SendLicenseAsync (bool ok, int deviceid)
		{
			var xx = new V7n ();
			xx.DeviceId = deviceid;
			xx.QvxVersion = BelviVo.HelperAssemblies.AssemblyVersionString;
			string data = LanraVia.HelperX.SerialiseJsonStringFull<V7n> (xx);

			if (ok)
				await jKc (SJ0.Q903 (173430), data);
			else
				await jKc (SJ0.Q903 (173468), data);
		}
		// end of class
	}
}
