/*
 * Adds a block of string properties to the nested partial class Tags inside the partial class
 * TankerkoenigTools; the partial keyword lets the compiler merge these members with any others
 * declared for the same classes into one type. Every member here is an auto-implemented property
 * with a public getter and setter, no initializer and no logic, so each stays null until assigned
 * and accepts any text, including empty strings.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            public string cuisine { get; set; }
            public string buildingcullisheight { get; set; }
            public string buildinglevelsaboveground { get; set; }
            public string buildinglevelstop { get; set; }
            /// <summary>
            /// Heights, level counts and similar measures are kept as plain strings rather than
            /// numbers, so no parsing or range check happens here; code reading them must parse
            /// them and handle null or non-numeric text itself.
            /// </summary>
            public string buildingheight { get; set; }
            public string paymentmastercard_contactless { get; set; }
            public string sellstobacco { get; set; }
            public string tobacco { get; set; }
            public string heritage { get; set; }
            public string paymentdk_pool { get; set; }
            public string paymenteurotoll { get; set; }
            /// <summary>
            /// Property names mix casing, as with the capital E here against the all-lower-case
            /// names elsewhere; C# names are case-sensitive, so any lookup by name must match this
            /// exact spelling.
            /// </summary>
            public string fuelExcellium_98 { get; set; }
            public string nameetymologywikidata { get; set; }
            /// <summary>
            /// The double underscore is part of the identifier as written, so a lookup by name
            /// needs both underscores.
            /// </summary>
            public string paymentWalther_Tank__Drive { get; set; }
            public string paymentaustrocard { get; set; }
            public string paymentqr_code { get; set; }
            public string paymentsmatrics { get; set; }
            public string fuelhgv { get; set; }
            public string wikipediaen { get; set; }
            public string fuelcgh2_350 { get; set; }
            public string paymentWieselburger_10er { get; set; }
            public string paymenteptcard { get; set; }
            public string operatorperson { get; set; }
            public string lpg_filler { get; set; }
            public string addrneighbourhood { get; set; }
            public string attendant { get; set; }
            public string opening_hoursattendant { get; set; }
            public string historic1990building { get; set; }
            public string addrlast_update { get; set; }
            public string refcorporationvatin { get; set; }
            public string descriptioncovid19 { get; set; }
            /// <summary>
            /// C# identifiers may contain letters such as ö, so this name compiles as it stands.
            /// </summary>
            public string fuelHeizöl { get; set; }
            public string paymentroth_tankkarte { get; set; }
            public string buildingobm { get; set; }
            public string step_count { get; set; }
            public string brandparcel { get; set; }
            public string compressed_airbicycle { get; set; }
            public string parcel_mail_in { get; set; }
            public string surveillancezone { get; set; }
            public string sourcehousenumber { get; set; }
            public string fuelnumber { get; set; }
            public string paymenteaps { get; set; }
            /// <summary>
            /// The date is held as a string, not a DateTime, so its format is whatever text was
            /// assigned and nothing here checks it.
            /// </summary>
            public string checked_date { get; set; }
            public string contactemergency { get; set; }
            public string paymentina { get; set; }
            public string paymentstar_card { get; set; }
            public string buildingfireproof { get; set; }
            public string buildingtypepl { get; set; }
            public string buildingusepl { get; set; }
            public string paymentamex { get; set; }
            public string wasname { get; set; }
            public string opening_hourslpg { get; set; }
            public string operatortax { get; set; }
            public string buildingdisused { get; set; }
            public string fuelfuelsave_95 { get; set; }
            public string old_namenote { get; set; }
            public string constructionstart_date { get; set; }
            public string old_ref { get; set; }
            public string networkwebsite { get; set; }
            public string tmp { get; set; }
            public string generatortype { get; set; }
            public string toiletsposition { get; set; }
            public string fuelultimate { get; set; }
            public string paymenttoken { get; set; }
        }
    }
}
