/*
 * Adds a batch of public string auto-properties to the nested class Tags. Tags and its enclosing
 * TankerkoenigTools are both declared partial, so these members merge with any other declarations
 * of the same classes. None of the properties has logic of its own: each one only stores whatever
 * text is assigned to it and returns it unchanged.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Each property here is an auto-implemented string with a public getter and setter. It
            /// starts as null and accepts any text, including an empty string, with no validation,
            /// trimming or conversion.
            /// </summary>
            public string refFRSIRET { get; set; }

            public string fuelmogas_super_plus { get; set; }

            public string recyclingcans { get; set; }

            public string paymentap_card { get; set; }

            public string button_operated { get; set; }

            public string descriptionen { get; set; }

            public string tendant { get; set; }

            public string constructionamenity { get; set; }

            /// <summary>
            /// height is kept as text rather than a number, so any unit or format in the value
            /// passes through untouched, and callers must parse it themselves.
            /// </summary>
            public string height { get; set; }

            public string railway { get; set; }

            public string paymentep_avant { get; set; }

            public string paymentep_mep { get; set; }

            public string paymentep_minicash { get; set; }

            public string paymentep_minipay { get; set; }

            public string paymentep_monedero { get; set; }

            public string paymentep_monedero4b { get; set; }

            public string rev { get; set; }

            public string fueloctane_96 { get; set; }

            public string fueloctane_99 { get; set; }

            public string operatorpetrol { get; set; }

            public string refpaymentoperator { get; set; }

            public string toiletsopening_hours { get; set; }

            public string wall { get; set; }

            public string refbag { get; set; }

            public string fuelhvo20 { get; set; }

            public string noteopening_hours { get; set; }

            public string fuelB7 { get; set; }

            public string rental { get; set; }

            public string fuelavgas { get; set; }

            public string paymentamexco { get; set; }

            public string fuel100LL { get; set; }

            public string fuel91UL { get; set; }

            public string descriptionpayment { get; set; }

            public string website_1 { get; set; }

            public string contactxing { get; set; }

            public string addrstreetsym_ul { get; set; }

            public string refHermes { get; set; }

            public string refaddr { get; set; }

            public string flickr { get; set; }

            public string paymenttankcard24 { get; set; }

            /// <summary>
            /// The properties whose names begin with capacity are strings as well. A count such as
            /// 4 is stored as the text "4", and a non-numeric value is stored as it is. Turning it
            /// into an integer is left to whatever code reads it.
            /// </summary>
            public string capacityshower { get; set; }

            public string capacitysmoker_free { get; set; }

            public string capacitytruck { get; set; }

            public string contactsuburb { get; set; }

            public string paymentmotorway_dicount_card { get; set; }

            public string capacityrestaurant { get; set; }

            public string capacitytoilets { get; set; }

            public string playground { get; set; }

            public string paymentgcard { get; set; }

            public string paymentrcard { get; set; }

            public string capacitycharging_station { get; set; }

            public string sb_vacuum_cleaners { get; set; }

            public string steam_cleaner { get; set; }

            public string truck_oil_changes { get; set; }

            public string truck_repair { get; set; }

            public string tyres_service { get; set; }

            public string corporationvatin { get; set; }

            public string fuelexcellium_diesel { get; set; }

            public string paymentids { get; set; }

            /// <summary>
            /// fee also holds raw text, and nothing in this declaration reads it as a flag or an
            /// amount.
            /// </summary>
            public string fee { get; set; }

            public string water_point { get; set; }

            public string paymentavia_int_card { get; set; }

            public string paymenttamoil_card { get; set; }

            /// <summary>
            /// This declaration adds no constructor or initializers, so on a new instance every
            /// property above stays null until it is assigned.
            /// </summary>
            public string cake { get; set; }
        }
    }
}
