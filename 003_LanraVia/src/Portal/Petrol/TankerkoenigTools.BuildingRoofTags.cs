/*
 * Holds a flat set of text values on the nested Tags class inside TankerkoenigTools, each an
 * auto-implemented property with a public getter and setter. No property validates, converts or
 * depends on another, so whatever string is assigned is returned unchanged. Any property never
 * assigned reads as null, so readers must check for null before using a value.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            public string fueloctane_97 { get; set; }
            /// <summary>
            /// Kept as a string rather than a number, so any caller needing arithmetic must parse
            /// it and decide what to do with text that does not parse.
            /// </summary>
            public string amperage { get; set; }
            public string authenticationnone { get; set; }
            public string socketchademo { get; set; }
            public string sockettype2 { get; set; }
            public string paymenthectronic { get; set; }
            public string parking { get; set; }
            /// <summary>
            /// Also plain text; a count such as this must be parsed by the reader, and null means
            /// no value was ever set.
            /// </summary>
            public string buildinglevels { get; set; }
            public string refbuilding { get; set; }
            public string fueloctane { get; set; }
            public string full_name { get; set; }
            public string paymentrev_tankchip { get; set; }
            public string notepayment { get; set; }
            public string amenitytruck_stop { get; set; }
            public string reusable_packagingoffer { get; set; }
            public string reusable_packagingofferbrand { get; set; }
            public string paymentHulshofpas { get; set; }
            public string paymentUeffing_creditcard { get; set; }
            public string paymentVissersoliepas { get; set; }
            public string operatordivision { get; set; }
            public string paymenttankpool_card { get; set; }
            public string picture { get; set; }
            public string paymentdiesel24 { get; set; }
            /// <summary>
            /// Stored as raw text with no date parsing, so its format and culture are whatever the
            /// assigning code supplied.
            /// </summary>
            public string date { get; set; }
            public string airconditioned { get; set; }
            public string paymentpayback_app { get; set; }
            public string local_ref { get; set; }
            public string sourceoutline { get; set; }
            public string internet_accessoperator { get; set; }
            public string paymentsamsung_pay { get; set; }
            /// <summary>
            /// This and min_level are independent strings; nothing here checks that the maximum is
            /// not below the minimum.
            /// </summary>
            public string max_level { get; set; }
            public string min_level { get; set; }
            public string construction { get; set; }
            public string area { get; set; }
            public string food { get; set; }
            public string old_addrhousenumber { get; set; }
            public string old_addrstreet { get; set; }
            public string paymentgascom_card { get; set; }
            public string buildingmaterial { get; set; }
            public string historic { get; set; }
            public string fuelh35 { get; set; }
            public string landuse { get; set; }
            public string sourcegeometry { get; set; }
            public string bus { get; set; }
            public string minibus { get; set; }
            public string truck_wash { get; set; }
            public string buildingmin_level { get; set; }
            /// <summary>
            /// Stored as text like the other size fields, so units and number format are not
            /// enforced.
            /// </summary>
            public string roofheight { get; set; }
            public string rooflevels { get; set; }
            public string nohousenumber { get; set; }
            public string roofmaterial { get; set; }
            public string drive_in { get; set; }
            public string roof { get; set; }
            public string buildingruiantype { get; set; }
            public string refruianbuilding { get; set; }
            public string buildinguse { get; set; }
            public string operatorlocal { get; set; }
            public string buildingcolour { get; set; }
            /// <summary>
            /// An estimated height kept as a string; comparing it with other heights requires
            /// parsing it first.
            /// </summary>
            public string est_height { get; set; }
            public string buildinguseretail { get; set; }
            public string motorway_service { get; set; }
            public string noteref { get; set; }
            public string paymentaral_cardplus { get; set; }
            public string paymentwestfalen_servicecard { get; set; }
            public string kvl_hrotype { get; set; }
        }
    }
}
