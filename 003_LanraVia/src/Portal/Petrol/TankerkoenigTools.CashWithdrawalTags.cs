/*
 * Holds a flat set of independent, settable string values with no logic, validation or defaults.
 * Each property is null until something assigns it, and nothing links one property to another, so
 * any mix of them may be set at once. Tags is nested inside TankerkoenigTools, and both are
 * declared partial, so more members of either class can come from other declarations of the same
 * class.
 */
namespace LanraVia.Portal.Petrol
{
	public partial class TankerkoenigTools
	{
		public partial class Tags
		{
			/// <summary>
			/// Every member is an auto-property of type string, so values are kept exactly as
			/// assigned: null and an empty string stay distinct, and no trimming or case change
			/// happens here.
			/// </summary>
			public string cash_withdrawal { get; set; }
			public string cash_withdrawalfee { get; set; }
			public string cash_withdrawalpurchase_required { get; set; }
			public string cash_withdrawaltype { get; set; }
			public string paymentroadrunner { get; set; }
			public string fuelultimate_super { get; set; }
			public string namede { get; set; }
			public string drinkclubmate { get; set; }
			public string fuelH2 { get; set; }
			public string currencyCHF { get; set; }
			public string paymentpayback { get; set; }
			public string refcaclr { get; set; }
			public string fueloctane_100name { get; set; }
			public string wikimedia_commons { get; set; }
			public string at_bevaddr_date { get; set; }
			public string paymentnotesdenominations { get; set; }
			public string accesscovid19 { get; set; }
			public string disused { get; set; }
			public string motorcar { get; set; }
			public string access { get; set; }
			/// <summary>
			/// Like every member, layer is plain text. Any numeric use needs parsing by the caller,
			/// which must also cope with null or text that does not parse.
			/// </summary>
			public string layer { get; set; }
			public string disusedname { get; set; }
			public string opening_date { get; set; }
			public string paymentedenred_card { get; set; }
			public string kioskname { get; set; }
			public string paymentpaypal { get; set; }
			public string service_times { get; set; }
			public string wheelchairdescriptionde { get; set; }
			public string cash_withdrawalpurchase_minimum { get; set; }
			public string fuellng { get; set; }
			public string addrinterpolation { get; set; }
			public string fuel_CAT { get; set; }
			public string paymentmycard { get; set; }
			public string paymentgirogo { get; set; }
			public string fuelsvo { get; set; }
			public string sourceaddr { get; set; }
			public string fueldiscount { get; set; }
			/// <summary>
			/// fuel sits beside many fuel-prefixed members, but each is its own property. Setting
			/// fuel does not fill or clear fueldiesel_plus or any other member.
			/// </summary>
			public string fuel { get; set; }
			public string fueldiesel_plus { get; set; }
			public string fuelsuper_plus { get; set; }
			public string post_officeservice_providerwikidata { get; set; }
			public string refDeutschePost { get; set; }
			public string vignette_swiss { get; set; }
			public string opening_hourslastcheck { get; set; }
			public string wheelchairdescriptionen { get; set; }
			public string paymentvisa_debit { get; set; }
			public string namepl { get; set; }
			public string fuelH2_700 { get; set; }
			public string ele { get; set; }
			public string nameuk { get; set; }
			public string web { get; set; }
			public string nameru { get; set; }
			public string post_officeopening_hours { get; set; }
			public string fuelsynergie_diesel { get; set; }
			public string opening_hoursatm { get; set; }
			public string disusedamenity { get; set; }
			public string dog { get; set; }
			public string paymentcheque { get; set; }
			public string opening_hoursurl { get; set; }
			public string paymentgiropay { get; set; }
			public string paymentlaser { get; set; }
			public string fuelHGV_biodiesel { get; set; }
			public string seamarksmall_craft_facilitycategory { get; set; }
			public string seamarktype { get; set; }
		}
	}
}
