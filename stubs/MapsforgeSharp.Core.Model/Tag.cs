// Replacement for Tag of MapsforgeSharp.Core.Model: an OSM tag, key and value.
namespace MapsforgeSharp.Core.Model
{
    public class Tag
    {
        private const char KeyValueSeparator = '=';

        /// <summary>
        /// Splits "key=value" at the first separator.
        /// </summary>
        public Tag(string tag)
        {
            int i = tag.IndexOf(KeyValueSeparator);
            Key = tag.Substring(0, i);
            Value = tag.Substring(i + 1);
        }

        public string Key { get; }
        public string Value { get; }

        public string KeyValue => Key + KeyValueSeparator + Value;
    }
}
