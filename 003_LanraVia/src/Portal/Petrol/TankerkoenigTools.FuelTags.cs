/*
 * Holds a flat set of string values on the nested Tags class, with one read/write property per
 * key, each backed by a field of its own. Every getter returns its field unchanged and every
 * setter overwrites it. No accessor parses, trims, validates or checks for null, so a caller reads
 * back exactly the last value assigned, including null or an empty string. Both accessors of every
 * property carry NoInlining, so the JIT compiles each one as a separate method that is really
 * called rather than folded into its caller. No accessor touches any field but its own, so the
 * properties can be set and read in any order.
 */
using System.Runtime.CompilerServices;
namespace LanraVia.Portal.Petrol
{
	public partial class TankerkoenigTools
	{
		public partial class Tags
		{
			/// <summary>
			/// Reading after an assignment gives back the same reference. After takeaway = "yes"
			/// the getter returns "yes", and after takeaway = null it returns null, because nothing
			/// here substitutes a default.
			/// </summary>
			public string takeaway
			{
				// NoInlining keeps this getter a real call. It shows up as its own frame in stack
				// traces and profilers instead of being merged into the caller's body.
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecn;
				}
				// The setter carries the same attribute. Assignment replaces the previous value
				// outright with no merging or appending, so writing "a" and then "b" leaves only
				// "b".
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecn=value;
				}
			}
			/// <summary>
			/// Writes go only to this property's field, so setting paymentcss leaves takeaway and
			/// every other property as they were.
			/// </summary>
			public string paymentcss
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eco;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eco=value;
				}
			}
			public string paymenttotal_voucher_card
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecp;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecp=value;
				}
			}
			/// <summary>
			/// Values are not normalized, so "Yes" and "yes" stay different strings here. Any
			/// case-insensitive comparison has to happen where the value is read.
			/// </summary>
			public string fuelpremium_superplus
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecq;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecq=value;
				}
			}
			public string fuelbioethanol
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecr;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecr=value;
				}
			}
			public string refFRSIREN
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecs;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecs=value;
				}
			}
			public string fuelAUS_32
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ect;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ect=value;
				}
			}
			/// <summary>
			/// Any text is accepted, whatever its length or format, including whitespace or an
			/// empty string, and the getter hands it back unchanged.
			/// </summary>
			public string icao
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecu;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecu=value;
				}
			}
			public string paymentavia
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecv;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecv=value;
				}
			}
			public string paymentromac_fuels
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecw;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecw=value;
				}
			}
			public string paymentas24
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecx;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecx=value;
				}
			}
			public string paymentTanknetz_Deutschland
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecy;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecy=value;
				}
			}
			public string paymentr_card
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ecz;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ecz=value;
				}
			}
			/// <summary>
			/// Every fuel-prefixed property is a separate slot. Setting fuelvpower_diesel has no
			/// effect on fueldiesel_1, fueldiesel_G2 or any other fuel property.
			/// </summary>
			public string fuelvpower_diesel
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eda;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eda=value;
				}
			}
			public string fueloil
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edb;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edb=value;
				}
			}
			public string refgls
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edc;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edc=value;
				}
			}
			public string loc_name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edd;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edd=value;
				}
			}
			/// <summary>
			/// Contact values are kept as plain strings; nothing here checks that they form a valid
			/// address or identifier.
			/// </summary>
			public string contactlinkedin
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ede;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ede=value;
				}
			}
			public string contactyoutube
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edf;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edf=value;
				}
			}
			public string fueleco_Diesel_B7
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edg;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edg=value;
				}
			}
			public string paymentsms
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edh;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edh=value;
				}
			}
			/// <summary>
			/// A numeric-looking value stays text. For example, "-1" is stored and returned as the
			/// two-character string "-1" and is never converted to an integer.
			/// </summary>
			public string addrfloor
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edi;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edi=value;
				}
			}
			public string fuelhvo100
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edj;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edj=value;
				}
			}
			public string fuelmogas
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edk;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edk=value;
				}
			}
			public string notecaclr
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edl;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edl=value;
				}
			}
			public string fueloctane_85
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edm;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edm=value;
				}
			}
			public string fueldiesel_tech
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edn;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edn=value;
				}
			}
			public string refmtzs
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edo;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edo=value;
				}
			}
			public string paymentefa_kundenkarte
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edp;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edp=value;
				}
			}
			public string fuelnatural_gas
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edq;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edq=value;
				}
			}
			public string paymenth2live_card
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edr;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edr=value;
				}
			}
			public string paymentiq_card
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eds;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eds=value;
				}
			}
			public string fueldiesel_G2
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edt;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edt=value;
				}
			}
			/// <summary>
			/// fuelother is a slot of its own, not a fallback. Reading it never combines the other
			/// fuel properties, and setting it doesn't clear them.
			/// </summary>
			public string fuelother
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edu;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edu=value;
				}
			}
			public string breakfast
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edv;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edv=value;
				}
			}
			public string toiletsdisposal
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edw;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edw=value;
				}
			}
			public string supervised
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edx;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edx=value;
				}
			}
			public string paymentdankort
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edy;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edy=value;
				}
			}
			public string fuelbiocng
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return edz;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					edz=value;
				}
			}
			public string car
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eea;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eea=value;
				}
			}
			public string fuelAVGAS_100LL
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eeb;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eeb=value;
				}
			}
			public string roofcolour
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eec;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eec=value;
				}
			}
			public string roofshape
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eed;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eed=value;
				}
			}
			public string fueldiesel_1
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eee;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eee=value;
				}
			}
			public string paymentagip_card
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eef;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eef=value;
				}
			}
			public string paymentwire_transfer
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eeg;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eeg=value;
				}
			}
			/// <summary>
			/// This property is independent of addrfloor. Both may hold values at the same time,
			/// and neither getter consults the other's field.
			/// </summary>
			public string addrprovisionalnumber
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eeh;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eeh=value;
				}
			}
			public string hgvparking
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eei;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eei=value;
				}
			}
			public string paymentmolgroup_cards
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eej;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eej=value;
				}
			}
			public string paymentflottenkarte
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eek;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eek=value;
				}
			}
			/// <summary>
			/// reffuel shares no field with the fuel-prefixed properties, so assigning it changes
			/// none of their values.
			/// </summary>
			public string reffuel
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eel;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eel=value;
				}
			}
			public string fuelSuper_Petrol
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eem;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eem=value;
				}
			}
			public string paymentSchillhorn_Touchbutton
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return een;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					een=value;
				}
			}
			public string content
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eeo;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eeo=value;
				}
			}
			public string operator2
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eep;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eep=value;
				}
			}
			public string paymentprepaid_cards
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eeq;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eeq=value;
				}
			}
			/// <summary>
			/// The value is text, not a number. A value such as "3.5" is kept as that string, and
			/// any unit suffix stays part of it. A caller that compares heights must parse the
			/// value first.
			/// </summary>
			public string min_height
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eer;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eer=value;
				}
			}
			/// <summary>
			/// Nothing in this property removes anything. It is a plain stored string, and setting
			/// it leaves contactlinkedin and contactyoutube unchanged.
			/// </summary>
			public string removedcontactwebsite
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ees;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					ees=value;
				}
			}
			public string fuelair
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eet;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eet=value;
				}
			}
			public string fuelAviation
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eeu;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eeu=value;
				}
			}
			public string paymentpost_finance
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eev;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eev=value;
				}
			}
			public string refavia
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eew;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eew=value;
				}
			}
			/// <summary>
			/// The text is stored verbatim, and no schedule parsing happens here. Whatever format
			/// the caller assigns is exactly what later reads return.
			/// </summary>
			public string opening_hoursvending_machine
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eex;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eex=value;
				}
			}
			/// <summary>
			/// Like every other property in this class, it keeps NoInlining on both accessors. A
			/// property added without the attribute would be the only one the JIT is free to
			/// inline.
			/// </summary>
			public string paymentreka_card
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return eey;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					eey=value;
				}
			}
		}
	}
}
