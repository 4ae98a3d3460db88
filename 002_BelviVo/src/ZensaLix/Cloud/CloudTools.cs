/*
 * Creates a cloud storage client for a chosen provider from a single parameter string, filters
 * filenames by extension, and builds an HttpClient with a Bearer token. The three helpers share no
 * state and can be called in any order.
 */
using System;
using System.Linq;
using System.Net.Http;
using LanraVia;
using LanraVia.Live.Cloud;

namespace ZensaLix.Cloud
{
    public static class CloudTools
    {
        static public ICloudServices CreateCloudServices(Providers whichone, string parameter)
        {
            // Any provider without a case here returns null, so callers must check the result.
            switch (whichone)
            {
                case Providers.DropBox:
                    return new DropBoxProvider(parameter);
                case Providers.OneDrive:
                    return new OneDriveProvider(parameter);
                case Providers.FTP:
                    return new FtpClient(parameter);
                default:
                    return null;
            }
        }

        public static bool Match(this string filename, params string[] extensions)
        {
            // A null or empty extension list means no filter, so every filename matches.
            if (extensions == null)
                return true;
            if (extensions.Count() == 0)
                return true;
            // Case is ignored: "Photo.JPG" matches ".jpg".
            return !string.IsNullOrEmpty(extensions.FirstOrDefault(e => filename.ToLower().EndsWith(e.ToLower())));
        }
    }
    public class HttpClientWithToken
    {
        public static HttpClient GetWithToken(string token)
        {
            // The token is wrapped as a Bearer authorization header value.
            return MyHttpClient.GetInstance(new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token));
        }

    }
}
