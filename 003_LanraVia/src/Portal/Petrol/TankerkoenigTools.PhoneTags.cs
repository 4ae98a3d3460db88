using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Newtonsoft.Json;


namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// wheelchair:disused
            /// </summary>
            public string disusedwheelchair { get; set; }
            /// <summary>
            /// short_name
            /// </summary>
            public string short_name { get; set; }
            /// <summary>
            /// fuel:95E10
            /// </summary>
            public string fuel95E10 { get; set; }
            /// <summary>
            /// fuel:98E5
            /// </summary>
            public string fuel98E5 { get; set; }
            /// <summary>
            /// ref:DK:cvrp_nummer
            /// </summary>
            public string refDKcvrpnummer { get; set; }
            /// <summary>
            /// indoor
            /// </summary>
            public string indoor { get; set; }
            /// <summary>
            /// post_office:type
            /// </summary>
            public string post_officetype { get; set; }
            /// <summary>
            /// payment:fleet_card_lokal
            /// </summary>
            public string paymentfleet_card_lokal { get; set; }
            /// <summary>
            /// ref:shop:num
            /// </summary>
            public string refshopnum { get; set; }
            /// <summary>
            /// fuel:avgas_100_ll
            /// </summary>
            public string fuelavgas_100_ll { get; set; }
            /// <summary>
            /// payment:customer_card
            /// </summary>
            public string paymentcustomer_card { get; set; }
            /// <summary>
            /// contact:instagram
            /// </summary>
            public string contactinstagram { get; set; }
            /// <summary>
            /// phone:mobile
            /// </summary>
            public string phonemobile { get; set; }
            /// <summary>
            /// wikidata
            /// </summary>
            public string wikidata { get; set; }
            /// <summary>
            /// phone:free_call
            /// </summary>
            public string phonefreecall { get; set; }
            /// <summary>
            /// station_id
            /// </summary>
            public string station_id { get; set; }
            /// <summary>
            /// addr:district
            /// </summary>
            public string addrdistrict { get; set; }
            /// <summary>
            /// cash_withdrawal:currency
            /// </summary>
            public string cash_withdrawalcurrency { get; set; }
            /// <summary>
            /// payment:visa:contactless
            /// </summary>
            public string paymentvisa_contactless { get; set; }
            /// <summary>
            /// pos
            /// </summary>
            public string pos { get; set; }
            /// <summary>
            /// fuel:octane_87
            /// </summary>
            public string fueloctane_87 { get; set; }
            /// <summary>
            /// payment:app
            /// </summary>
            public string paymentapp { get; set; }
            /// <summary>
            /// payment:baywa_card
            /// </summary>
            public string paymentbaywa_card { get; set; }
            /// <summary>
            /// ref:esso
            /// </summary>
            public string refesso { get; set; }
            /// <summary>
            /// payment:bp_card
            /// </summary>
            public string paymentbp_card { get; set; }
            /// <summary>
            /// payment:diners_card
            /// </summary>
            public string paymentdiners_card { get; set; }
            /// <summary>
            /// addr:housenumber_old
            /// </summary>
            public string addrhousenumberold { get; set; }
            /// <summary>
            /// addr:street_old
            /// </summary>
            public string addrstreetold { get; set; }
            /// <summary>
            /// fuel:2cycle_mix
            /// </summary>
            public string fuel2cycle_mix { get; set; }
            /// <summary>
            /// name:ro
            /// </summary>
            public string namero { get; set; }
            /// <summary>
            /// addr:streetnumber
            /// </summary>
            public string addrstreetnumber { get; set; }
            /// <summary>
            /// payment:bitcoin
            /// </summary>
            public string paymentbitcoin { get; set; }
            /// <summary>
            /// payment:dogecoin
            /// </summary>
            public string paymentdogecoin { get; set; }
            /// <summary>
            /// payment:litecoin
            /// </summary>
            public string paymentlitecoin { get; set; }
            /// <summary>
            /// old_amenity
            /// </summary>
            public string old_amenity { get; set; }
            /// <summary>
            /// comment
            /// </summary>
            public string comment { get; set; }
            /// <summary>
            /// source:fuele85
            /// </summary>
            public string sourcefuele85 { get; set; }
            /// <summary>
            /// fuel:electric
            /// </summary>
            public string fuelelectric { get; set; }
            /// <summary>
            /// snacks
            /// </summary>
            public string snacks { get; set; }
            /// <summary>
            /// odbl
            /// </summary>
            public string odbl { get; set; }
            /// <summary>
            /// capacity:truck_diesel_pumps
            /// </summary>
            public string capacitytruck_diesel_pumps { get; set; }
            /// <summary>
            /// payment:motorway_discount_card
            /// </summary>
            public string paymentmotorway_discount_card { get; set; }
            /// <summary>
            /// payment:prepaid
            /// </summary>
            public string paymentprepaid { get; set; }
            /// <summary>
            /// name:hsb
            /// </summary>
            public string namehsb { get; set; }
            /// <summary>
            /// contact:mobile
            /// </summary>
            public string contactmobile { get; set; }
            /// <summary>
            /// fuel:heating_oil
            /// </summary>
            public string fuelheating_oil { get; set; }
            /// <summary>
            /// fuel:95_eurosuper
            /// </summary>
            public string fuel95_eurosuper { get; set; }
            /// <summary>
            /// payment:customer_cards
            /// </summary>
            public string paymentcustomer_cards { get; set; }
            /// <summary>
            /// second_hand
            /// </summary>
            public string second_hand { get; set; }
            /// <summary>
            /// price
            /// </summary>
            public string price { get; set; }
            /// <summary>
            /// compressed_air:valves
            /// </summary>
            public string compressed_airvalves { get; set; }
            /// <summary>
            /// drinking_water
            /// </summary>
            public string drinking_water { get; set; }
            /// <summary>
            /// vhf
            /// </summary>
            public string vhf { get; set; }
            /// <summary>
            /// source:ref
            /// </summary>
            public string sourceref { get; set; }
            /// <summary>
            /// name:gsw
            /// </summary>
            public string namegsw { get; set; }
            /// <summary>
            /// check_date:existence
            /// </summary>
            public string check_dateexistence { get; set; }
            /// <summary>
            /// ID_SLH_IMPORT
            /// </summary>
            public string ID_SLH_IMPORT { get; set; }
            /// <summary>
            /// payment:toll_collect
            /// </summary>
            public string paymenttoll_collect { get; set; }
            /// <summary>
            /// old_website
            /// </summary>
            public string old_website { get; set; }
            /// <summary>
            /// payment:postcard
            /// </summary>
            public string paymentpostcard { get; set; }
            /// <summary>
            /// emergency:telephone_code
            /// </summary>
            public string emergency_telephone_code { get; set; }
            /// <summary>
            /// opening_hours:office
            /// </summary>
            public string opening_hoursoffice { get; set; }
            /// <summary>
            /// name:signed
            /// </summary>
            public string namesigned { get; set; }
            /// <summary>
            /// check_date:compressed_air
            /// </summary>
            public string check_datecompressed_air { get; set; }
        }
    }
}
