using System;
using System.Collections.Generic;

namespace Wj
{
    internal class ModuleIdList
    {
        private string name;
        private string description;
        private List<string> ids;
        internal static string separator;

        internal string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        internal string Description
        {
            get
            {
                return description;
            }
            private set
            {
                description = value;
            }
        }

        internal List<string> Ids
        {
            get
            {
                return ids;
            }
            private set
            {
                ids = value;
            }
        }

        /// <summary>
        /// Ids joined by separator, the same separator the text constructor splits on, so the
        /// result can be parsed back.
        /// </summary>
        internal string Joined
        {
            get
            {
                return string.Join(separator, this.Ids);
            }
        }

        static ModuleIdList()
        {
            separator = SJ0.Q903(5458);
        }

        /// <summary>
        /// Empty fragments between repeated separators are dropped, so empty text gives an empty
        /// list and no name or description.
        /// </summary>
        internal ModuleIdList(string text)
        {
            this.Ids = new List<string>(text.Split(new string[]
            {
                separator
            }, StringSplitOptions.RemoveEmptyEntries));
            this.RemoveIgnoredIds();
        }

        internal ModuleIdList(List<string> idList, string listName, string listDescription)
        {
            // Copies the given list so later filtering never changes the caller's list.
            this.Ids = new List<string>(idList);
            this.RemoveIgnoredIds();
            this.Name = listName;
            this.Description = listDescription;
        }

        /// <summary>
        /// Duplicate ids in this list are each counted, so a repeated shared id can meet the
        /// minimum alone; a minimum of zero or less is always met.
        /// </summary>
        internal bool SharesAtLeast(ModuleIdList other, int minimum)
        {
            int num = 0;
            foreach (string id in this.Ids)
            {
                bool flag = other.Contains(id);
                if (flag)
                {
                    num++;
                }
            }
            return num >= minimum;
        }

        internal bool Contains(string id)
        {
            return this.Ids.Contains(id);
        }

        private void RemoveIgnoredIds()
        {
            this.Ids = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Where<string>(this.Ids, IsKept));
        }

        /// <summary>
        /// Ids are dropped if they start with any of these prefixes, ignoring case.
        /// </summary>
        private static bool IsKept(string id)
        {
            return !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172222))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172238))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172254))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172270))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172286))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172302))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172326))
                && !LanraVia.Extensions.StartsWithCaseInvariant(id, SJ0.Q903(172354));
        }
    }
}
