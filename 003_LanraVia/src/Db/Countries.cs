using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Geo;
using Newtonsoft.Json;

namespace LanraVia.Db
{
    /// <summary>
    /// The countries with their bounding boxes, from the file Countries.json beside the program
    /// (a list of {"Name", "North", "West", "South", "East"}); none without it.
    /// </summary>
    public class Countries
    {
        public const string File = "Countries.json";

        private static List<Country> _all;

        public class Country
        {
            public string Name { get; set; }
            public double North { get; set; }
            public double West { get; set; }
            public double South { get; set; }
            public double East { get; set; }

            [JsonIgnore]
            public LocationArea BoundingBox => new LocationArea(North, West, South, East);
        }

        public static List<Country> All
        {
            get
            {
                if (_all == null)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, File);
                    _all = System.IO.File.Exists(file) ? JsonConvert.DeserializeObject<List<Country>>(System.IO.File.ReadAllText(file)) ?? new List<Country>() : new List<Country>();
                }
                return _all;
            }
        }

        /// <summary>
        /// The country of the name (case ignored); null when none has it.
        /// </summary>
        public static Country FindName(string a_name)
        {
            return All.FirstOrDefault(c => string.Equals(c.Name, a_name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
