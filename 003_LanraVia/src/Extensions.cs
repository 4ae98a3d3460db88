using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LanraVia
{
    /// <summary>
    /// Extension methods on strings and byte arrays.
    /// </summary>
    public static class Extensions
    {
        #region comparing

        public static bool ContainsCaseInvariant(this string s, string part)
        {
            return s != null && part != null && s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool StartsWithCaseInvariant(this string s, string start)
        {
            return s != null && start != null && s.StartsWith(start, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EndsWithCaseInvariant(this string s, string end)
        {
            return s != null && end != null && s.EndsWith(end, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for a path below the folder; a sibling whose name starts with the folder's name is
        /// not in it.
        /// </summary>
        public static bool IsInFolder(this string path, string folder)
        {
            string prefix = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return path.Length > prefix.Length && path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                && (path[prefix.Length] == Path.DirectorySeparatorChar || path[prefix.Length] == Path.AltDirectorySeparatorChar);
        }

        public static bool EqualCaseInvariant(this string s, string other)
        {
            return string.Equals(s, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsCaseInvariant(this string s, string other)
        {
            return EqualCaseInvariant(s, other);
        }

        public static string ReplaceCaseInvariant(this string s, string oldValue, string newValue, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(oldValue))
                return s;
            return s.Replace(oldValue, newValue ?? "", comparison);
        }

        /// <summary>
        /// Matches a pattern with * (any text) and ? (one character), ignoring case.
        /// </summary>
        public static bool Like(this string s, string pattern)
        {
            if (s == null || pattern == null)
                return false;
            string regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(s, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        #endregion

        #region testing

        public static bool IsEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// The text, or the fallback when it is null or empty.
        /// </summary>
        public static string IfEmpty(this string s, string fallback)
        {
            return string.IsNullOrEmpty(s) ? fallback : s;
        }

        /// <summary>
        /// True for an absolute http or https address.
        /// </summary>
        public static bool IsWebUrl(this string s)
        {
            return Uri.TryCreate(s?.Trim(), UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// True for text that is base64 (and long enough not to be a plain name).
        /// </summary>
        public static bool IsBase64(this string s)
        {
            if (string.IsNullOrEmpty(s) || s.Length < 8 || s.Length % 4 != 0)
                return false;
            return Convert.TryFromBase64String(s, new byte[s.Length], out _);
        }

        /// <summary>
        /// True for a file name or path of an SVG file.
        /// </summary>
        public static bool IsSvgFile(this string s)
        {
            return s != null && s.Trim().EndsWith(".svg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for a file name or path of a JPEG file.
        /// </summary>
        public static bool IsJpgFile(this string s)
        {
            string ext = s == null ? "" : Path.GetExtension(s.Trim());
            return ext.Equals(".jpg", StringComparison.OrdinalIgnoreCase) || ext.Equals(".jpeg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the text holds HTML tags.
        /// </summary>
        public static bool IsHtml(this string s)
        {
            return s != null && Regex.IsMatch(s, @"<(html|body|br|p|div|span|a|b|i|table|ul|li|h[1-6])\b[^>]*>|</[a-z][a-z0-9]*>", RegexOptions.IgnoreCase);
        }

        #endregion

        #region changing

        /// <summary>
        /// Puts the prefix in front (on) or takes it away (off), without doubling it.
        /// </summary>
        public static string TogglePrefix(this string s, string prefix, bool on)
        {
            if (s == null || string.IsNullOrEmpty(prefix))
                return s;
            bool has = s.StartsWith(prefix, StringComparison.Ordinal);
            if (on && !has)
                return prefix + s;
            if (!on && has)
                return s.Substring(prefix.Length);
            return s;
        }

        /// <summary>
        /// Shortens the text to at most maxLength characters: cutting at the end (or at the
        /// start with cutStart), marking the cut with "..." when dots is set.
        /// </summary>
        public static string Ellipse(this string s, int maxLength, bool cutStart, bool dots)
        {
            if (s == null || s.Length <= maxLength || maxLength < 0)
                return s;
            string mark = dots ? "..." : "";
            int keep = Math.Max(0, maxLength - mark.Length);
            return cutStart ? mark + s.Substring(s.Length - keep) : s.Substring(0, keep) + mark;
        }

        /// <summary>
        /// Shortens the text to at most maxLength characters with "..." at the end, or in the
        /// middle with TowardsMiddle.
        /// </summary>
        public static string AbbrevateWithDots(this string s, int maxLength, bool TowardsMiddle = false)
        {
            if (s == null || s.Length <= maxLength || maxLength < 4)
                return s;
            if (!TowardsMiddle)
                return Ellipse(s, maxLength, false, true);
            int keep = maxLength - 3;
            int head = (keep + 1) / 2;
            return s.Substring(0, head) + "..." + s.Substring(s.Length - (keep - head));
        }

        /// <summary>
        /// Capitals at the start of each word (or only of the first with allWords off), the
        /// rest in lower case.
        /// </summary>
        public static string ToProperCase(this string s, bool allWords)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            if (allWords)
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s.ToLower(CultureInfo.CurrentCulture));
            return char.ToUpper(s[0], CultureInfo.CurrentCulture) + s.Substring(1).ToLower(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Plain text as HTML: special characters encoded, line breaks as &lt;br/&gt;; a whole
        /// document with fullDocument.
        /// </summary>
        public static string ToHtml(this string s, bool fullDocument)
        {
            string html = WebUtility.HtmlEncode(s ?? "").Replace("\r\n", "\n").Replace("\n", "<br/>");
            return fullDocument ? "<html><body>" + html + "</body></html>" : html;
        }

        /// <summary>
        /// Percent-encodes what may not stand in a URL (spaces, non-ASCII, quotes, ...) and
        /// keeps the URL's own delimiters and existing escapes.
        /// </summary>
        public static string EscapeUriStringEx(this string s)
        {
            if (s == null)
                return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (b < 128 && (char.IsLetterOrDigit(c) || "-._~:/?#[]@!$&'()*+,;=%".IndexOf(c) >= 0))
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        #endregion

        #region paths

        /// <summary>
        /// The extension of a path or URL (without query), lower case with the dot.
        /// </summary>
        public static string Extension(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";
            int q = s.IndexOfAny(new[] { '?', '#' });
            if (q >= 0 && s.IsWebUrl())
                s = s.Substring(0, q);
            return Path.GetExtension(s).ToLowerInvariant();
        }

        /// <summary>
        /// The folder of the file.
        /// </summary>
        public static string FileDir(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : Path.GetDirectoryName(s);
        }

        /// <summary>
        /// The full name with forward slashes, as it is written into XML.
        /// </summary>
        public static string XmlFromFullName(this string s)
        {
            return s?.Replace('\\', '/');
        }

        #endregion

        #region bytes

        public static string ArrayToBase64String(this byte[] bytes)
        {
            return bytes == null ? null : Convert.ToBase64String(bytes);
        }

        public static byte[] ArrayFromBase64String(this string s)
        {
            return s == null ? null : Convert.FromBase64String(s);
        }

        /// <summary>
        /// The bytes as ASCII text, without trailing zero bytes.
        /// </summary>
        public static string ByteArrayToString(this byte[] bytes)
        {
            return bytes == null ? null : Encoding.ASCII.GetString(bytes).TrimEnd('\0');
        }

        /// <summary>
        /// The first lines of the bytes read as UTF-8 text.
        /// </summary>
        public static string ToStringByteArray(this byte[] bytes, int lines)
        {
            if (bytes == null)
                return "";
            string text = Encoding.UTF8.GetString(bytes);
            int pos = -1;
            for (int i = 0; i < lines; i++)
            {
                pos = text.IndexOf('\n', pos + 1);
                if (pos < 0)
                    return text;
            }
            return text.Substring(0, pos);
        }

        /// <summary>
        /// The positions where the pattern occurs in the bytes.
        /// </summary>
        public static IEnumerable<int> PatternAt(this byte[] source, byte[] pattern)
        {
            if (source == null || pattern == null || pattern.Length == 0)
                yield break;
            for (int i = 0; i <= source.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && source[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    yield return i;
            }
        }

        /// <summary>
        /// The text as UTF-8 bytes.
        /// </summary>
        public static byte[] ToByteArray(this string s)
        {
            return s == null ? null : Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// The floats as their bytes (machine order).
        /// </summary>
        public static byte[] ToByteArray(this float[] values)
        {
            if (values == null)
                return null;
            var bytes = new byte[values.Length * sizeof(float)];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Bytes (machine order) as the floats they hold.
        /// </summary>
        public static float[] ToFloatArray(this byte[] bytes)
        {
            if (bytes == null)
                return null;
            var values = new float[bytes.Length / sizeof(float)];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * sizeof(float));
            return values;
        }

        #endregion
    }
}
