/*
 * Declares data holders nested in TankerkoenigTools: a Tags class of text-valued properties, a
 * Center point with latitude and longitude, and a root object that holds an array of stations.
 * Each Tags property passes its value straight to a field of its own, with no parsing, defaults or
 * checks, so a later read returns exactly what a caller assigned. None of these types calls
 * another. They only hold values that other code fills in and reads, so no call order is required.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;






namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {

        public partial class Tags
        {
            /// <summary>
            /// The getter returns eoz and the setter stores into it without any check, so null, an
            /// empty string or any other text goes in and comes back unchanged. Every property
            /// below has this same pass-through shape, each with its own field.
            /// </summary>
            public string paymenttransponder
            {
                get { return eoz; }
                set { eoz = value; }
            }

            /// <summary>
            /// The value is kept as text, not as a number. A reader must parse a value such as "50"
            /// before comparing it, and must handle text that is not numeric, because nothing here
            /// validates it.
            /// </summary>
            public string maxspeed
            {
                get { return epa; }
                set { epa = value; }
            }

            /// <summary>
            /// The value is raw text, so its meaning depends on string comparison by the reader.
            /// "yes" and "Yes" are different values under an ordinal comparison.
            /// </summary>
            public string oneway
            {
                get { return epb; }
                set { epb = value; }
            }

            public string sourcefax
            {
                get { return epc; }
                set { epc = value; }
            }

            public string paymentas_24
            {
                get { return epd; }
                set { epd = value; }
            }

            public string paymenteuropean_partner_tank
            {
                get { return epe; }
                set { epe = value; }
            }

            public string paymentvaro
            {
                get { return epf; }
                set { epf = value; }
            }

            public string paymentccs
            {
                get { return epg; }
                set { epg = value; }
            }

            public string cars
            {
                get { return eph; }
                set { eph = value; }
            }

            public string trucks
            {
                get { return epi; }
                set { epi = value; }
            }

            /// <summary>
            /// A count kept as a string: a value like "2" needs parsing before any arithmetic, and
            /// a null means nothing was assigned rather than zero levels.
            /// </summary>
            public string buildinglevelsunderground
            {
                get { return epj; }
                set { epj = value; }
            }

            public string paymentCNG_karta
            {
                get { return epk; }
                set { epk = value; }
            }

            /// <summary>
            /// This is text like every other tag, so any number or unit inside it is not split out
            /// or checked here.
            /// </summary>
            public string fuelLH2pressure
            {
                get { return epl; }
                set { epl = value; }
            }

            public string fuelbluesuper
            {
                get { return epm; }
                set { epm = value; }
            }

            public string barrier
            {
                get { return epn; }
                set { epn = value; }
            }

            public string park_ride
            {
                get { return epo; }
                set { epo = value; }
            }

            public string military
            {
                get { return epp; }
                set { epp = value; }
            }

            /// <summary>
            /// A flag held as text rather than bool. Readers decide what counts as true, and an
            /// unassigned value reads back as whatever epq holds.
            /// </summary>
            public string toilet
            {
                get { return epq; }
                set { epq = value; }
            }

            public string amenityconstruction
            {
                get { return epr; }
                set { epr = value; }
            }

            public string kartaview
            {
                get { return eps; }
                set { eps = value; }
            }

            /// <summary>
            /// This is separate from fuelLH2pressure; assigning one does not affect the other.
            /// </summary>
            public string pressure
            {
                get { return ept; }
                set { ept = value; }
            }

            /// <summary>
            /// Free text with no set of allowed values enforced here, so any status string is kept
            /// as given.
            /// </summary>
            public string operational_status
            {
                get { return epu; }
                set { epu = value; }
            }

            public string high_pressure_washer
            {
                get { return epv; }
                set { epv = value; }
            }

            public string post_officebrandwikipedia
            {
                get { return epw; }
                set { epw = value; }
            }

            public string trailerrental
            {
                get { return epx; }
                set { epx = value; }
            }

            public string paymentcrt
            {
                get { return epy; }
                set { epy = value; }
            }

            public string paymentdts
            {
                get { return epz; }
                set { epz = value; }
            }

            public string paymentept
            {
                get { return eqa; }
                set { eqa = value; }
            }

            public string paymentlukoil
            {
                get { return eqb; }
                set { eqb = value; }
            }

            public string paymentsalland
            {
                get { return eqc; }
                set { eqc = value; }
            }

            public string paymentscheier_card
            {
                get { return eqd; }
                set { eqd = value; }
            }

            public string public_transport
            {
                get { return eqe; }
                set { eqe = value; }
            }

            public string train
            {
                get { return eqf; }
                set { eqf = value; }
            }

            public string fuelcoal
            {
                get { return eqg; }
                set { eqg = value; }
            }

            public string servicevehiclebrakes
            {
                get { return eqh; }
                set { eqh = value; }
            }

            public string servicevehiclecar_repair
            {
                get { return eqi; }
                set { eqi = value; }
            }

            public string servicevehiclediagnostics
            {
                get { return eqj; }
                set { eqj = value; }
            }

            public string servicevehicleinspection
            {
                get { return eqk; }
                set { eqk = value; }
            }

            public string servicevehiclemotor
            {
                get { return eql; }
                set { eql = value; }
            }

            public string servicevehicleoil_change
            {
                get { return eqm; }
                set { eqm = value; }
            }

            public string servicevehicleused_car_sales
            {
                get { return eqn; }
                set { eqn = value; }
            }

            /// <summary>
            /// C# identifiers may contain letters such as ö. Any lookup of this property by name,
            /// for example through reflection, must use that same character, and a spelling with
            /// "oe" will not match.
            /// </summary>
            public string paymentböhm
            {
                get { return eqo; }
                set { eqo = value; }
            }

            public string paymentconnected_fueling
            {
                get { return eqp; }
                set { eqp = value; }
            }

            public string paymentedc
            {
                get { return eqq; }
                set { eqq = value; }
            }

            /// <summary>
            /// This name also contains ö, so the by-name matching rule from paymentböhm applies
            /// here too.
            /// </summary>
            public string paymentfischer_mineralöle
            {
                get { return eqr; }
                set { eqr = value; }
            }

            public string paymentkuster_energy_card
            {
                get { return eqs; }
                set { eqs = value; }
            }

            public string paymentmorgan_fuels
            {
                get { return eqt; }
                set { eqt = value; }
            }

            public string paymentonturtle
            {
                get { return equ; }
                set { equ = value; }
            }

            public string paymentsigmund_hoffmann
            {
                get { return eqv; }
                set { eqv = value; }
            }

            public string paymentsmart_diesel
            {
                get { return eqw; }
                set { eqw = value; }
            }

            public string paymentthe_fuel_company
            {
                get { return eqx; }
                set { eqx = value; }
            }

            public string paymentunionpay
            {
                get { return eqy; }
                set { eqy = value; }
            }

            public string paymentwittmannoil
            {
                get { return eqz; }
                set { eqz = value; }
            }

            /// <summary>
            /// This is the third name with ö. It is stored and read the same way as every other
            /// tag.
            /// </summary>
            public string paymentwölfl
            {
                get { return era; }
                set { era = value; }
            }

            public string fuelhcng
            {
                get { return erb; }
                set { erb = value; }
            }

            public string paymentedecard
            {
                get { return erc; }
                set { erc = value; }
            }

            public string drinkcoffeetogo
            {
                get { return erd; }
                set { erd = value; }
            }

            public string paymentryd_pay
            {
                get { return ere; }
                set { ere = value; }
            }

            /// <summary>
            /// A generic text slot with no format rule; whatever string is assigned is returned as
            /// is.
            /// </summary>
            public string site
            {
                get { return erf; }
                set { erf = value; }
            }

            /// <summary>
            /// Unlike most names here, this one uses mixed case. Type.GetProperty(string) matches
            /// names case-sensitively by default, so a lookup for "paymentshellsmartpay" would not
            /// find it.
            /// </summary>
            public string paymentShellSmartPay
            {
                get { return erg; }
                set { erg = value; }
            }
        }
        /// <summary>
        /// A coordinate pair in single precision. Near a latitude of 52, adjacent float values are
        /// about 2^-18, roughly 3.8e-6 degrees, apart, which is under half a metre. Values with
        /// more decimals than that are rounded when stored.
        /// </summary>
        public class Center
        {
            /// <summary>
            /// This is an auto-property, so a new Center reads 0 until set. A reader cannot tell a
            /// real zero from an unassigned value.
            /// </summary>
            public float lat { get; set; }

            public float lon { get; set; }
        }
        public partial class RootobjectTk
        {
            /// <summary>
            /// An auto-property that stays null until something assigns it. An empty array means
            /// zero stations, so readers that enumerate it should check for null separately.
            /// </summary>
            public StationCsv[] AllStations { get; set; }
        }
    }
}
