using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using LanraVia;
using static LanraVia.Packages.QvFiles;
using System.Security.Policy;

namespace Wj
{
    partial class wF
    {
        /// <summary>
        /// Builds the package server entry for one user; the login travels in the POST body rather
        /// than the URL. Throws InvalidCastException if the argument is not an Authentification.
        /// </summary>
        public static LanraVia.Packages.QvFiles.Server Y9(object authentification)
        {
            String postContent;
            
NameValueCollection parameters = new NameValueCollection();
// Parameter order here fixes the field order in the encoded body.
parameters.Add((String)(GetString(0x0)), (String)(GetString(0x10)));
parameters.Add((String)(GetString(0x1E)), (String)(GetString(0x2E)));
parameters.Add((String)(GetString(0x54)), (String)(GetUsername(authentification)));
parameters.Add((String)(GetString(0x62)), (String)(GetPassword(authentification)));
postContent = (String)(ToQueryString(parameters));
LanraVia.Packages.QvFiles.Server server = new LanraVia.Packages.QvFiles.Server
{
Name = (String)(GetString(0x76)),
Type = LanraVia.Packages.QvFiles.Server.Types.HttpPost,
Url = (String)(SJ0.Q903(0x9C)),
PostContent = postContent,
DeserialiseFunc = new LanraVia.Packages.QvFiles.DeserialiseDelegate(DeserialiseFileList)
};
return server;
        }

        /// <summary>
        /// On any failure returns null with the exception in error, so callers must check error
        /// before using the list.
        /// </summary>
        static LanraVia.Packages.QvFiles.FileList DeserialiseFileList(System.Object response, out System.Exception error)
        {
            LanraVia.Packages.QvFiles.FileList fileList;
            
try
{
// Strips the matched pattern before parsing, since the XML reader would otherwise reject the text.
response = Regex.Replace((string)response, (String)(GetString(0x10E)), string.Empty);
fileList = LanraVia.HelperX.DeserialiseXmlString<FileList>((string)response, out error);
foreach(var f in fileList.Files)
{
if(f.Status == (String)(GetString(0x11E)))
{
f.Status = (String)(GetString(0x126));
}
// 0x16D is 365, giving every file a one-year expiry regardless of what the server sent.
f.Expires = 0x16D;}
} catch(Exception ex)
{
error = ex;fileList = null;}
return fileList;
        }

static String BuildQueryString(System.Object parameters)
        {
            String query;
NameValueCollection collection = (NameValueCollection)(parameters);
// SelectMany emits one pair per value, so a key added twice appears twice; keys and values are
// percent-escaped and formatted with the invariant culture.
query = String.Join((String)(GetString(0x134)), collection.AllKeys.SelectMany(collection.GetValues, (key, value) => new {key, value}).Select(kvp => string.Format(System.Globalization.CultureInfo.InvariantCulture, (String)(GetString(0x29F44)), Uri.EscapeDataString(kvp.key), Uri.EscapeDataString(kvp.value))).ToArray());
            return query;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public wF()
        {
            Initialise();
        }
    }
}
