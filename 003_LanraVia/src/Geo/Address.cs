using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Geo
{
    /// <summary>
    /// A postal address found for a position.
    /// </summary>
    public class Address
    {
        public double Lat { get; set; }

        public double Lon { get; set; }

        public string Building { get; set; }

        public string Road { get; set; }

        public string StreetNumber { get; set; }

        public string Residential { get; set; }

        public string Postcode { get; set; }

        public string City { get; set; }

        public string Region { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string Continent { get; set; }

        static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }

        /// <summary>
        /// Street and number, post code and city, country: "Main Street 5, 1010 Vienna, Austria".
        /// </summary>
        public string Long => Join(", ", Building, Join(" ", Road, StreetNumber), Residential, Join(" ", Postcode, City), Region, Country);

        /// <summary>
        /// Street and city.
        /// </summary>
        public string Short => Join(", ", Join(" ", Road, StreetNumber), City);

        public override string ToString()
        {
            return Long;
        }
    }
}
