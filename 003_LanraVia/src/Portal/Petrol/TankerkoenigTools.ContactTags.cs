/*
 * Holds a flat set of string-valued tag entries, each exposed as a public property that reads and
 * writes its own backing field with no conversion, validation or default. Every value is kept
 * exactly as supplied, null included, so callers must parse or check it themselves. Under
 * Json.NET's default settings, each public property name is also the JSON key it is written to and
 * read from.
 */
using Newtonsoft.Json;

namespace LanraVia.Portal.Petrol {
    public partial class TankerkoenigTools {
        public partial class Tags {
            /// <summary>
            /// The setter stores the given reference unchanged and the getter returns that same
            /// reference; nothing trims, lowercases or rejects input, so an empty string and null
            /// stay distinct.
            /// </summary>
            public string fuelMaxxMotion_Diesel { get { return dgf; } set { dgf = value; } }

            public string fuelsuper { get { return dgg; } set { dgg = value; } }
            /// <summary>
            /// A height is held as text, so any numeric comparison needs the caller to parse it
            /// first and to handle null or unparsable values.
            /// </summary>
            public string maxheight { get { return dgh; } set { dgh = value; } }

            public string paymentgirocard { get { return dgi; } set { dgi = value; } }

            public string paymentmaestro { get { return dgj; } set { dgj = value; } }

            public string paymentothers { get { return dgk; } set { dgk = value; } }

            public string paymentv_pay { get { return dgl; } set { dgl = value; } }

            public string paymentzg_raiffeisen { get { return dgm; } set { dgm = value; } }
            public string foot { get { return dgn; } set { dgn = value; } }
            public string self_service { get { return dgo; } set { dgo = value; } }
            public string fuelothers { get { return dgp; } set { dgp = value; } }

            public string paymentcoins { get { return dgq; } set { dgq = value; } }

            public string paymentnotes { get { return dgr; } set { dgr = value; } }

            public string contactfax { get { return dgs; } set { dgs = value; } }
            public string atm { get { return dgt; } set { dgt = value; } }
            public string atmoperator { get { return dgu; } set { dgu = value; } }

            /// <summary>
            /// Keeping the postcode as a string preserves leading zeros: "01067" stays "01067",
            /// where storing it as an int would give 1067.
            /// </summary>
            public string contactpostcode { get { return dgv; } set { dgv = value; } }
            public string address { get { return dgw; } set { dgw = value; } }
            public string is_in { get { return dgx; } set { dgx = value; } }
            /// <summary>
            /// postal_code and contactpostcode use different backing fields, so setting one leaves
            /// the other unchanged and a record can hold two different postcode values at once.
            /// </summary>
            public string postal_code { get { return dgy; } set { dgy = value; } }
            public string vending { get { return dgz; } set { dgz = value; } }
            public string vending_machine { get { return dha; } set { dha = value; } }

            public string contactcity { get { return dhb; } set { dhb = value; } }
            public string addrdescription { get { return dhc; } set { dhc = value; } }

            public string paymentroutex { get { return dhd; } set { dhd = value; } }

            public string fueldieselclass2 { get { return dhe; } set { dhe = value; } }
            public string fixme { get { return dhf; } set { dhf = value; } }

            public string contactcountry { get { return dhg; } set { dhg = value; } }

            public string contacthousenumber { get { return dhh; } set { dhh = value; } }

            public string contactstreet { get { return dhi; } set { dhi = value; } }
            public string network { get { return dhj; } set { dhj = value; } }
            public string operatorwebsite { get { return dhk; } set { dhk = value; } }
            public string operatorwikidata { get { return dhl; } set { dhl = value; } }
            public string operatorwikipedia { get { return dhm; } set { dhm = value; } }
            public string paymentcards { get { return dhn; } set { dhn = value; } }
            public string source_ref { get { return dho; } set { dho = value; } }
            /// <summary>
            /// addrfull, address and the contact street and house-number properties are independent
            /// fields; none is built from the others, so a full address string need not agree with
            /// its parts.
            /// </summary>
            public string addrfull { get { return dhp; } set { dhp = value; } }

            public string paymentesso_card { get { return dhq; } set { dhq = value; } }

            public string paymenteuroshell { get { return dhr; } set { dhr = value; } }

            public string paymentbancomat { get { return dhs; } set { dhs = value; } }

            public string paymentcryptocurrencies { get { return dht; } set { dht = value; } }

            public string paymentavia_ringcard { get { return dhu; } set { dhu = value; } }

            public string paymentcredit_cards { get { return dhv; } set { dhv = value; } }
            public string car_wash { get { return dhw; } set { dhw = value; } }
            public string deliverycovid19 { get { return dhx; } set { dhx = value; } }
            /// <summary>
            /// Opening hours are kept as raw text with no parsing, so checking whether a time falls
            /// inside them means interpreting this string elsewhere.
            /// </summary>
            public string opening_hourscovid19 { get { return dhy; } set { dhy = value; } }

            public string paymentdebit_cards { get { return dhz; } set { dhz = value; } }
            public string service { get { return dia; } set { dia = value; } }
            public string takeawaycovid19 { get { return dib; } set { dib = value; } }

            public string paymentbft_card { get { return dic; } set { dic = value; } }

            public string paymentcontactless { get { return did; } set { did = value; } }

            public string fueladbluecanister { get { return die; } set { die = value; } }

            public string fuele5 { get { return dif; } set { dif = value; } }
            public string branch { get { return dig; } set { dig = value; } }
            public string fuelelectricity { get { return dih; } set { dih = value; } }
            public string old_name { get { return dii; } set { dii = value; } }

            /// <summary>
            /// With Json.NET's default naming, this property is serialized and filled under the key
            /// "_ref", underscore included.
            /// </summary>
            public string _ref { get { return dij; } set { dij = value; } }
            public string start_date { get { return dik; } set { dik = value; } }

            public string paymentaccount_cards { get { return dil; } set { dil = value; } }
            public string car_repair { get { return dim; } set { dim = value; } }
            public string snack { get { return din; } set { din = value; } }
            public string vehicle_inspection { get { return dio; } set { dio = value; } }

            public string fuelpropane { get { return dip; } set { dip = value; } }

            /// <summary>
            /// Like every other property here, this one only assigns its own field and has no side
            /// effects, so the order in which properties are set, during deserialization or
            /// copying, does not change the result.
            /// </summary>
            public string paymentelectronic_purses { get { return diq; } set { diq = value; } }
        }
    }
}
