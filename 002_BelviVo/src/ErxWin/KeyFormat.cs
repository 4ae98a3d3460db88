/*
 * Checks a key string's shape: keys starting with the prefix from SJ0.Q903(5464) are rejected, and
 * others must match either of two layouts.
 */
using System.Collections.Generic;
using System.Linq;
using Wj;

namespace ErxWin
{
    class KeyFormat
    {
        internal static bool IsValidKey(object key) =>
            !((string)key).StartsWith((string)SJ0.Q903(5464)) &&
            (IsGroupedKey(key) || IsUnderscoredKey(key));

        internal static bool IsGroupedKey(object key)
        {
            List<string> groups = ((string)key).Split(new char[] { '-' }).ToList<string>();
            // Needs exactly six dash-separated five-character groups, e.g.
            // AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-FFFFF.
            return groups.Count == 6 && groups.TrueForAll(s => s.Length == 5);
        }

        /// <summary>
        /// Only three positions are checked, e.g. ABCDE-FGHIJ_KLMNO passes; other characters may be
        /// anything.
        /// </summary>
        internal static bool IsUnderscoredKey(object key) =>
            ((string)key).Length > 15 &&
            ((string)key)[5] == '-' &&
            ((string)key)[11] == '_';
    }
}
