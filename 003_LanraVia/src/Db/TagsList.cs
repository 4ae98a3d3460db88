using System;
using System.Linq;

namespace LanraVia.Db
{
    /// <summary>
    /// The tags of a map object, written "key=value" separated by commas.
    /// </summary>
    public class TagsList
    {
        private readonly string[] _tags;

        public TagsList(string a_tags)
        {
            _tags = (a_tags ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
        }

        /// <summary>
        /// The info of the object: a line "key: value" for each tag, then the url when there
        /// is one.
        /// </summary>
        public string ToInfo(string a_url)
        {
            var lines = _tags.Select(t => t.Contains('=') ? t.Substring(0, t.IndexOf('=')) + ": " + t.Substring(t.IndexOf('=') + 1) : t).ToList();
            if (!string.IsNullOrEmpty(a_url))
                lines.Add(a_url);
            return string.Join(Environment.NewLine, lines);
        }
    }
}
