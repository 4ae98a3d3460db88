/*
 * Holds a flat set of string properties on the nested Tags type, one per named key, with no
 * methods, checks or conversions. Each is a public auto-property, so it starts as null until
 * assigned and keeps whatever text it is given, empty strings included. Readers must treat an
 * unset property and an empty one as different states, because nothing here maps one to the other.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            public string namefr { get; set; }

            public string payment { get; set; }

            /// <summary>
            /// Payment entries keep their value as text; nothing here turns it into a bool, so
            /// callers compare the string themselves.
            /// </summary>
            public string paymentapple_pay { get; set; }

            public string paymentgoogle_pay { get; set; }

            public string paymentlogpay { get; set; }

            public string paymentnovofleet { get; set; }

            public string baby_change { get; set; }

            public string cb_communication_shop { get; set; }

            public string charging_station { get; set; }

            public string copier { get; set; }

            public string fast_food { get; set; }

            public string restaurant { get; set; }

            public string sanitary_dump_station { get; set; }

            public string shower { get; set; }

            public string tv { get; set; }

            public string open_until { get; set; }

            /// <summary>
            /// These six share one prefix and differ only by suffix. Each is set and read on its
            /// own, and no link between them is enforced here.
            /// </summary>
            public string TMCcid_58tabcd_1Class { get; set; }

            public string TMCcid_58tabcd_1Direction { get; set; }

            public string TMCcid_58tabcd_1LCLversion { get; set; }

            public string TMCcid_58tabcd_1LocationCode { get; set; }

            public string TMCcid_58tabcd_1NextLocationCode { get; set; }

            public string TMCcid_58tabcd_1PrevLocationCode { get; set; }

            /// <summary>
            /// Fuel entries stay as strings too, so a number-like value is not parsed and a
            /// malformed one is kept as it is.
            /// </summary>
            public string fuelcetane_60 { get; set; }

            public string created_by { get; set; }

            public string fuelultimate_diesel { get; set; }

            public string compressed_airfee { get; set; }

            public string fuelgts_diesel { get; set; }

            public string mapping_status { get; set; }

            public string diethalal { get; set; }

            public string dietkosher { get; set; }

            public string currencyEUR { get; set; }

            public string parkinghgv { get; set; }

            public string paymentaral_cardkomfort { get; set; }

            public string fuelyes { get; set; }

            public string level { get; set; }

            public string vacuum_cleanerfee { get; set; }

            public string vacuum_cleanerself_service { get; set; }

            public string fuelgas { get; set; }

            public string paymentavia_card { get; set; }

            public string paymentbp_plus { get; set; }

            public string paymentomv_card { get; set; }
            
            public string paymentwestfalen_service_card { get; set; }

            public string full_service { get; set; }

            public string paymentpostfinance_card { get; set; }

            public string paymentreka { get; set; }

            public string paymentvisa_electron { get; set; }

            public string fuelh70 { get; set; }

            public string notede { get; set; }

            public string addrhousename { get; set; }

            public string servicebicyclerepair { get; set; }

            public string notbrandwikidata { get; set; }

            public string car_service { get; set; }

            public string hgv { get; set; }

            public string diesel { get; set; }

            /// <summary>
            /// Even a value whose name suggests a measurement is stored as unparsed text, so any
            /// unit or range check has to happen where it is read.
            /// </summary>
            public string fuelcngmaxheight { get; set; }

            public string fueloctane_95name { get; set; }

            public string fueloctane_98name { get; set; }

            public string paymentshell { get; set; }

            public string post_officeparcel_from { get; set; }

            public string post_officeparcel_pickup { get; set; }

            public string post_officeparcel_to { get; set; }

            public string paymentep_geldkarte { get; set; }

            public string paymentfuel_cards { get; set; }

            /// <summary>
            /// A new key needs only another string auto-property like these, since none of them is
            /// set or derived inside this type.
            /// </summary>
            public string paymentprofi_card { get; set; }
        }

    }
}
