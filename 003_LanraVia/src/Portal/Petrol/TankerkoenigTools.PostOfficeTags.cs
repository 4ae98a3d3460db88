/*
 * Holds a flat set of optional text values in the nested Tags class of TankerkoenigTools, with one
 * public string auto-property per key. Nothing here parses, checks or converts a value. Callers
 * read and write each property directly, and any property that is never assigned stays null.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Every property below is a plain string with a public getter and setter, so numeric,
            /// yes/no or date-like content is kept as text and must be converted by whoever reads
            /// it.
            /// </summary>
            public string toiletswheelchair { get; set; }
            public string smoking { get; set; }
            public string lottery { get; set; }
            public string lotterybrand { get; set; }
            public string sourcedate { get; set; }
            public string mapillary { get; set; }
            public string refvatin { get; set; }
            public string vacuum_cleaner { get; set; }
            public string email { get; set; }
            /// <summary>
            /// These two are independent properties, so setting one leaves the other unchanged, and
            /// a reader who wants either value has to check both.
            /// </summary>
            public string fuelautogas { get; set; }
            public string fuelautogas_lpg { get; set; }
            public string fuelbiogas { get; set; }
            public string websiteofficial { get; set; }
            public string kiosk { get; set; }
            public string contactemail { get; set; }
            /// <summary>
            /// The three numbered properties are separate fields rather than a list, so at most
            /// three such values fit and each must be read by its own name.
            /// </summary>
            public string amenity_1 { get; set; }
            public string amenity_2 { get; set; }
            public string amenity_3 { get; set; }
            public string fvstnavnelbnr { get; set; }
            public string refDKcvr { get; set; }
            public string wheelchairdescription { get; set; }
            public string internet_access { get; set; }
            public string toll_collect { get; set; }
            public string fueladbluehgv { get; set; }
            public string fueladbluemotorcar { get; set; }
            public string paymentaral_card { get; set; }
            public string paymentaral_card_plus { get; set; }
            public string paymenttotal_card { get; set; }
            public string paymentwestfalen_card { get; set; }
            public string alt_name { get; set; }
            public string capacity { get; set; }
            public string fuelGTL_dieselname { get; set; }
            public string fueloctane_102name { get; set; }
            public string atmotorway { get; set; }
            public string addrplace { get; set; }
            public string lastcheck { get; set; }
            public string internet_accessfee { get; set; }
            public string paymentshell_clubsmart { get; set; }
            public string addrconscriptionnumber { get; set; }
            public string paymentsvg { get; set; }
            public string nameen { get; set; }
            public string lit { get; set; }
            public string paymentec_cards { get; set; }
            public string opening_hourscash { get; set; }
            public string opening_hoursnote { get; set; }
            /// <summary>
            /// Despite its all-capitals name, this is an ordinary string property like the others
            /// and has no special behaviour.
            /// </summary>
            public string FIXME { get; set; }
            public string fuelgasoline { get; set; }
            public string automated { get; set; }
            /// <summary>
            /// The type does not link the four properties that start here, and no code keeps their
            /// values consistent with each other.
            /// </summary>
            public string post_office { get; set; }
            public string post_officebrand { get; set; }
            public string post_officebrandwikidata { get; set; }
            public string post_officeservice_provider { get; set; }
            public string refdeutsche_post { get; set; }
            public string fuelLH2 { get; set; }
            public string fuelethanol { get; set; }
            public string fuelmethanol { get; set; }
            public string ethanol { get; set; }
            public string paymentipay { get; set; }
            public string paymentmultitankcard { get; set; }
            public string paymentpin { get; set; }
            public string paymentq8_liberty { get; set; }
            public string paymenttravelcard { get; set; }
            public string paymentvpay { get; set; }
            /// <summary>
            /// Each property is public, so renaming or removing one changes the name that any code
            /// using it must refer to.
            /// </summary>
            public string paymentxximo { get; set; }
        }
    }
}
