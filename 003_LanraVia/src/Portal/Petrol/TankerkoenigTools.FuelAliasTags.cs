/*
 * Holds a flat set of optional text attributes for one record of the nested Tags class. Each
 * attribute is a public read-write string property that stores into, and returns from, its own
 * private field. No property parses, validates, trims or cross-checks its value, so a value is
 * read back exactly as it was set, including null or an empty string. No two properties here share
 * a field, so setting one never changes another, and the properties can be assigned in any order.
 */
using Newtonsoft.Json;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// The getter returns dsp unchanged and the setter overwrites it with whatever is
            /// passed. The last assignment wins and nothing is raised or recorded when the value
            /// changes.
            /// </summary>
            public string sourceposition
            {
                get
                {
                    return this.dsp;
                }
                // The setter accepts null as well as any string, so a later read of sourceposition
                // can return null. Callers that concatenate or compare it should allow for that.
                set
                {
                    this.dsp = value;
                }
            }

            /// <summary>
            /// emergency is kept as free text, not as a bool or enum, so any string is accepted and
            /// returned verbatim. Any yes/no interpretation has to be done by the caller with its
            /// own string comparison.
            /// </summary>
            public string emergency
            {
                get
                {
                    return this.dsq;
                }
                set
                {
                    this.dsq = value;
                }
            }

            /// <summary>
            /// fire_hydrantdiameter stays a string, so a value such as "100" is never turned into a
            /// number here. Numeric comparison needs an explicit parse by the caller, and that
            /// parse can fail on text that is not a number.
            /// </summary>
            public string fire_hydrantdiameter
            {
                get
                {
                    return this.dsr;
                }
                set
                {
                    this.dsr = value;
                }
            }

            /// <summary>
            /// fire_hydrantposition uses its own field, dss. It is set independently of
            /// fire_hydrantdiameter and fire_hydranttype, so any of the three may be present while
            /// the others stay unset.
            /// </summary>
            public string fire_hydrantposition
            {
                get
                {
                    return this.dss;
                }
                set
                {
                    this.dss = value;
                }
            }

            /// <summary>
            /// fire_hydranttype reads and writes dsu. Because the value is plain text, an
            /// unexpected type string is stored as given rather than rejected.
            /// </summary>
            public string fire_hydranttype
            {
                get
                {
                    return this.dsu;
                }
                set
                {
                    this.dsu = value;
                }
            }

            /// <summary>
            /// last_check is stored as raw text and never parsed as a date. An invalid or partial
            /// date is kept as is, and no format or time-zone conversion takes place on either get
            /// or set.
            /// </summary>
            public string last_check
            {
                get
                {
                    return this.dsv;
                }
                set
                {
                    this.dsv = value;
                }
            }

            /// <summary>
            /// fueldiesel_B has its own field, dsw, separate from every other fuel property. It
            /// holds whatever text was assigned, not a price or a quantity.
            /// </summary>
            public string fueldiesel_B
            {
                get
                {
                    return this.dsw;
                }
                set
                {
                    this.dsw = value;
                }
            }

            public string repair
            {
                get
                {
                    return this.dsx;
                }
                set
                {
                    this.dsx = value;
                }
            }

            public string traffic_sign
            {
                get
                {
                    return this.dsy;
                }
                set
                {
                    this.dsy = value;
                }
            }

            /// <summary>
            /// toll_point, like the other flag-like properties, keeps the exact string it was
            /// given. Two spellings of the same answer therefore remain different values.
            /// </summary>
            public string toll_point
            {
                get
                {
                    return this.dsz;
                }
                set
                {
                    this.dsz = value;
                }
            }

            public string cafe
            {
                get
                {
                    return this.dta;
                }
                set
                {
                    this.dta = value;
                }
            }

            public string refmtsk
            {
                get
                {
                    return this.dtb;
                }
                set
                {
                    this.dtb = value;
                }
            }

            /// <summary>
            /// strapline returns dtc as stored. Length and content are not limited, so long or
            /// multi-line text passes through unchanged.
            /// </summary>
            public string strapline
            {
                get
                {
                    return this.dtc;
                }
                set
                {
                    this.dtc = value;
                }
            }

            /// <summary>
            /// check_datecurrencyXBT (dtd) and currencyXBT (dte) are separate fields. Setting one
            /// neither updates nor clears the other, so keeping them consistent is the caller's
            /// job.
            /// </summary>
            public string check_datecurrencyXBT
            {
                get
                {
                    return this.dtd;
                }
                set
                {
                    this.dtd = value;
                }
            }

            public string currencyXBT
            {
                get
                {
                    return this.dte;
                }
                set
                {
                    this.dte = value;
                }
            }

            /// <summary>
            /// paymentlightning (dtf) and paymentlightning_contactless (dtg) are independent. The
            /// longer name is not derived from the shorter one, and neither property falls back to
            /// the other when it is null.
            /// </summary>
            public string paymentlightning
            {
                get
                {
                    return this.dtf;
                }
                set
                {
                    this.dtf = value;
                }
            }

            public string paymentlightning_contactless
            {
                get
                {
                    return this.dtg;
                }
                set
                {
                    this.dtg = value;
                }
            }

            /// <summary>
            /// paymentonchain is stored in dth with no link to the lightning payment properties
            /// above. Each of the three must be read separately.
            /// </summary>
            public string paymentonchain
            {
                get
                {
                    return this.dth;
                }
                set
                {
                    this.dth = value;
                }
            }

            public string refTotalEnergies
            {
                get
                {
                    return this.dti;
                }
                set
                {
                    this.dti = value;
                }
            }

            /// <summary>
            /// opening_hoursshop keeps its schedule text verbatim. No parsing into days or times
            /// happens here, so malformed text is returned exactly as set.
            /// </summary>
            public string opening_hoursshop
            {
                get
                {
                    return this.dtj;
                }
                set
                {
                    this.dtj = value;
                }
            }

            public string branden
            {
                get
                {
                    return this.dtk;
                }
                set
                {
                    this.dtk = value;
                }
            }

            public string contacttwitter
            {
                get
                {
                    return this.dtl;
                }
                set
                {
                    this.dtl = value;
                }
            }

            /// <summary>
            /// fuelvpower (dtm) and fuelvpower_racing (duv) each own a field. Setting one does not
            /// set the other, even though one name is a prefix of the other.
            /// </summary>
            public string fuelvpower
            {
                get
                {
                    return this.dtm;
                }
                set
                {
                    this.dtm = value;
                }
            }

            public string internet_accessssid
            {
                get
                {
                    return this.dtn;
                }
                set
                {
                    this.dtn = value;
                }
            }

            public string paymente100
            {
                get
                {
                    return this.dto;
                }
                set
                {
                    this.dto = value;
                }
            }

            /// <summary>
            /// fuelsuper_unleaded, fuelSuper_95 and fueloctane_95_e10 are three separate properties
            /// with three separate fields. None of them is computed from another.
            /// </summary>
            public string fuelsuper_unleaded
            {
                get
                {
                    return this.dtp;
                }
                set
                {
                    this.dtp = value;
                }
            }

            public string addrstate
            {
                get
                {
                    return this.dtq;
                }
                set
                {
                    this.dtq = value;
                }
            }

            public string aeroway
            {
                get
                {
                    return this.dtr;
                }
                set
                {
                    this.dtr = value;
                }
            }

            public string biodiesel
            {
                get
                {
                    return this.dts;
                }
                set
                {
                    this.dts = value;
                }
            }

            public string official_name
            {
                get
                {
                    return this.dtt;
                }
                set
                {
                    this.dtt = value;
                }
            }

            public string tourism
            {
                get
                {
                    return this.dtu;
                }
                set
                {
                    this.dtu = value;
                }
            }

            /// <summary>
            /// A property named type in lower case is legal C#, because type is not a reserved
            /// word. It is unrelated to System.Type and to GetType(), which still return the
            /// runtime type of the instance.
            /// </summary>
            public string type
            {
                get
                {
                    return this.dtv;
                }
                set
                {
                    this.dtv = value;
                }
            }

            /// <summary>
            /// country is plain text with no check against a code list. Any casing or spelling
            /// assigned is what a reader gets back.
            /// </summary>
            public string country
            {
                get
                {
                    return this.dtw;
                }
                set
                {
                    this.dtw = value;
                }
            }

            public string drinkcoffee
            {
                get
                {
                    return this.dtx;
                }
                set
                {
                    this.dtx = value;
                }
            }

            public string namecs
            {
                get
                {
                    return this.dty;
                }
                set
                {
                    this.dty = value;
                }
            }

            public string highway
            {
                get
                {
                    return this.dtz;
                }
                set
                {
                    this.dtz = value;
                }
            }

            public string refruianaddr
            {
                get
                {
                    return this.dua;
                }
                set
                {
                    this.dua = value;
                }
            }

            /// <summary>
            /// tax holds text, not a rate. A value like "19" would need parsing, with a chosen
            /// culture, before any arithmetic.
            /// </summary>
            public string tax
            {
                get
                {
                    return this.dub;
                }
                set
                {
                    this.dub = value;
                }
            }

            public string descriptionde
            {
                get
                {
                    return this.duc;
                }
                set
                {
                    this.duc = value;
                }
            }

            public string craft
            {
                get
                {
                    return this.dud;
                }
                set
                {
                    this.dud = value;
                }
            }

            public string addrlocality
            {
                get
                {
                    return this.due;
                }
                set
                {
                    this.due = value;
                }
            }

            public string fuelheatingoil
            {
                get
                {
                    return this.duf;
                }
                set
                {
                    this.duf = value;
                }
            }

            /// <summary>
            /// cash_withdrawalmin_amount is stored as a string, so "5" and "5.00" remain different
            /// values here. Any currency or unit has to be read from the text itself.
            /// </summary>
            public string cash_withdrawalmin_amount
            {
                get
                {
                    return this.dug;
                }
                set
                {
                    this.dug = value;
                }
            }

            public string fueltaxfree_diesel
            {
                get
                {
                    return this.duh;
                }
                set
                {
                    this.duh = value;
                }
            }

            /// <summary>
            /// facebook and contacttwitter store whatever text they are given. Nothing checks that
            /// the value is a link or a handle.
            /// </summary>
            public string facebook
            {
                get
                {
                    return this.dui;
                }
                set
                {
                    this.dui = value;
                }
            }

            public string operatorshort
            {
                get
                {
                    return this.duj;
                }
                set
                {
                    this.duj = value;
                }
            }

            public string operatortype
            {
                get
                {
                    return this.duk;
                }
                set
                {
                    this.duk = value;
                }
            }

            public string fueloctane_95_e10
            {
                get
                {
                    return this.dul;
                }
                set
                {
                    this.dul = value;
                }
            }

            public string alt_name_1
            {
                get
                {
                    return this.dum;
                }
                set
                {
                    this.dum = value;
                }
            }

            /// <summary>
            /// UID is the only all-upper-case name in this block. C# member access is
            /// case-sensitive, so code must spell it exactly UID; a property spelled uid would be a
            /// different member.
            /// </summary>
            public string UID
            {
                get
                {
                    return this.dun;
                }
                set
                {
                    this.dun = value;
                }
            }

            public string notename
            {
                get
                {
                    return this.duo;
                }
                set
                {
                    this.duo = value;
                }
            }

            public string paymentgift_card
            {
                get
                {
                    return this.dup;
                }
                set
                {
                    this.dup = value;
                }
            }

            /// <summary>
            /// fuele10name (duq) is separate from fueloctane_95_e10 (dul). Setting a name here does
            /// not mark that fuel as available, and setting the availability does not give it a
            /// name.
            /// </summary>
            public string fuele10name
            {
                get
                {
                    return this.duq;
                }
                set
                {
                    this.duq = value;
                }
            }

            public string sourcebrand
            {
                get
                {
                    return this.dur;
                }
                set
                {
                    this.dur = value;
                }
            }

            public string fuelSuper_95
            {
                get
                {
                    return this.dus;
                }
                set
                {
                    this.dus = value;
                }
            }

            public string paymentip_multicard
            {
                get
                {
                    return this.dut;
                }
                set
                {
                    this.dut = value;
                }
            }

            /// <summary>
            /// paymentstatoil_europecard and paymentip_multicard each hold their own text. Adding
            /// another card type means adding another property and field in the same pass-through
            /// pattern.
            /// </summary>
            public string paymentstatoil_europecard
            {
                get
                {
                    return this.duu;
                }
                set
                {
                    this.duu = value;
                }
            }

            public string fuelvpower_racing
            {
                get
                {
                    return this.duv;
                }
                set
                {
                    this.duv = value;
                }
            }

            public string seamarkname
            {
                get
                {
                    return this.duw;
                }
                set
                {
                    this.duw = value;
                }
            }

            /// <summary>
            /// toiletshandwashing returns dux as stored. As with every property here, there is no
            /// default substitution when it is null.
            /// </summary>
            public string toiletshandwashing
            {
                get
                {
                    return this.dux;
                }
                set
                {
                    this.dux = value;
                }
            }

            /// <summary>
            /// fuelbenzin, fuelbenzine, fuelnafta and fuelpetrol each own a field (duy, duz, dva,
            /// dvb). No getter falls back to another, so a reader that wants any of these values
            /// must check all four itself, in an order it chooses.
            /// </summary>
            public string fuelbenzin
            {
                get
                {
                    return this.duy;
                }
                set
                {
                    this.duy = value;
                }
            }

            public string fuelbenzine
            {
                get
                {
                    return this.duz;
                }
                set
                {
                    this.duz = value;
                }
            }

            public string fuelnafta
            {
                get
                {
                    return this.dva;
                }
                set
                {
                    this.dva = value;
                }
            }

            public string fuelpetrol
            {
                get
                {
                    return this.dvb;
                }
                set
                {
                    this.dvb = value;
                }
            }

            /// <summary>
            /// voltage is stored as text, so a value that carries units, such as "230 V", is kept
            /// verbatim. A numeric comparison needs a parse by the caller that copes with such
            /// text.
            /// </summary>
            public string voltage
            {
                get
                {
                    return this.dvc;
                }
                set
                {
                    this.dvc = value;
                }
            }
        }
    }
}
