using System.Collections.Generic;
using System.Linq;

namespace Wj
{
    /// <summary>
    /// A set of machine ids (the fingerprint of a computer), written as one text with the ids
    /// joined by a separator.
    /// </summary>
    public class jM
    {
        private readonly List<string> _ids;

        public jM(string text)
        {
            _ids = string.IsNullOrEmpty(text) ? new List<string>() : text.Split(new[] { SJ0.Q903(5458) }, System.StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
        }

        internal jM(IEnumerable<string> ids)
        {
            _ids = ids.Where(i => !string.IsNullOrEmpty(i)).Distinct().ToList();
        }

        /// <summary>
        /// The single ids.
        /// </summary>
        public IEnumerable<string> bZ()
        {
            return _ids;
        }

        /// <summary>
        /// The ids as one text, as the licence record keeps them.
        /// </summary>
        public string Xv()
        {
            return string.Join(SJ0.Q903(5458), _ids);
        }

        /// <summary>
        /// True when at least minCommon ids of the other set are also in this one.
        /// </summary>
        public bool Sk(jM other, int minCommon)
        {
            if (other == null || minCommon <= 0)
            {
                return false;
            }
            return other._ids.Count(i => _ids.Contains(i)) >= minCommon;
        }

        public override string ToString()
        {
            return Xv();
        }
    }
}
