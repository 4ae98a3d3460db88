using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Wj
{
    /// <summary>
    /// Module list as stored in JSON, with its timestamp used to decide whether a downloaded copy
    /// replaces the current one.
    /// </summary>
    public class oB
    {
        private List<Uc> allModules;
        private DateTime datetime;
        private string comment;

        [JsonProperty("AllModules")]
        public List<Uc> AllModules
        {
            get
            {
                return allModules;
            }
            set
            {
                allModules = value;
            }
        }

        /// <summary>
        /// Compared against the current list's value; only a strictly later download is kept and
        /// cached.
        /// </summary>
        [JsonProperty("Datetime")]
        public DateTime Datetime
        {
            get
            {
                return datetime;
            }
            set
            {
                datetime = value;
            }
        }

        [JsonProperty("Comment")]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        public oB()
        {
        }
    }
}
