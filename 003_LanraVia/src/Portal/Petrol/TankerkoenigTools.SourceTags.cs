/*
 * Holds a flat set of named text values in the nested Tags class of TankerkoenigTools. Each value
 * is one public string auto-property with no logic, validation or conversion. A property starts as
 * null on a new instance and keeps whatever string is assigned, so callers must handle null for
 * any value that was never set.
 */
#region using


#endregion

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        #region OSM Tags

        public partial class Tags
        {
            /// <summary>
            /// Every property here is a plain string, so values whose names suggest numbers or
            /// dates, such as capacities or delivery dates, are kept as unparsed text and any
            /// conversion is left to the caller.
            /// </summary>
            public string eurotoll { get; set; }
            public string refnavads { get; set; }
            public string paymentpayback_pay { get; set; }
            public string paymentv_card { get; set; }
            public string sourcemetrics { get; set; }
            public string fuel1_30 { get; set; }
            public string currencyCZK { get; set; }
            public string sourceoperator { get; set; }
            public string buildingflats { get; set; }
            public string paymentmaestro_contactless { get; set; }
            public string refuid { get; set; }
            public string advertising { get; set; }
            public string paymentff_card { get; set; }
            /// <summary>
            /// phone1 is stored as free text, so any spaces, dashes or leading plus sign stay
            /// exactly as they were given.
            /// </summary>
            public string phone1 { get; set; }
            public string rwetempcharging_stationplug { get; set; }
            public string sourcedelivery_date { get; set; }
            public string paymentgreenline { get; set; }
            public string information { get; set; }
            public string sourceheight { get; set; }
            public string paymenttanknetz { get; set; }
            public string camping { get; set; }
            public string capacity_smoker_free { get; set; }
            /// <summary>
            /// The leading underscore is needed because event is a C# keyword; renaming this to
            /// event without an @ prefix would not compile.
            /// </summary>
            public string _event { get; set; }
            public string hotel { get; set; }
            public string washers { get; set; }
            public string paymenttnd_card { get; set; }
            public string urlofficial { get; set; }
            public string paymentflota { get; set; }
            public string paymentvitay { get; set; }
            public string fuellpgrefvatin { get; set; }
            public string coffee { get; set; }
            public string noaddress { get; set; }
            public string sourceaddress { get; set; }
            public string addrold_street { get; set; }
            public string paymentnotesnote { get; set; }
            public string paymentvisacontactless { get; set; }
            /// <summary>
            /// Property names are case-sensitive in C#, so the upper-case parts of names like
            /// paymentBIZNES and paymentPORT1 must be kept exactly wherever these members are
            /// referenced.
            /// </summary>
            public string paymentBIZNES { get; set; }
            public string paymentPORT1 { get; set; }
            public string paymentnavigator_card { get; set; }
            public string reftamoil { get; set; }
            public string sourcelocation { get; set; }
            public string uid { get; set; }
            public string paymentblik { get; set; }
            public string paymentorlen_star_card { get; set; }
            public string uir_adrADRESA_KOD { get; set; }
            public string organisator { get; set; }
            public string fuelshell_diesel_extra { get; set; }
            public string paymentgo { get; set; }
            public string paymentikano { get; set; }
            public string paymentikea_family_card { get; set; }
            public string paymentsepa { get; set; }
            public string paymentrlw_tankcard { get; set; }
            public string version { get; set; }
            public string TankstellenNr { get; set; }
            public string tennant { get; set; }
            public string paymentapplypay { get; set; }
            public string namemk { get; set; }
            public string paymentArgos_Card { get; set; }
            public string paymentVan_den_Belt_tankpas { get; set; }
            public string sourceoffset { get; set; }
            public string addrsource { get; set; }
            public string paymentOPEN_DRIVEMIKROFLOTA { get; set; }
            public string paymentbp_komfort { get; set; }
            public string notede_1 { get; set; }
            /// <summary>
            /// No constructor or initial values are declared, so a fresh Tags has every property,
            /// including this last one, set to null.
            /// </summary>
            public string paymentecard { get; set; }
        }
    
        #endregion
    }
}
