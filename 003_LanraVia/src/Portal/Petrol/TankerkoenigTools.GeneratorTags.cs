/*
 * Defines the nested Tags class as a flat bag of independent string properties, each reading and
 * writing exactly one private backing field with no validation, conversion or side effect. A value
 * goes in through a setter and comes back out of the getter unchanged, so any string, including
 * null or empty, round-trips as given. No state is shared between properties, and no call order is
 * required. Every accessor is marked NoInlining, so the JIT keeps each get and set as a separate
 * call rather than folding it into the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Runtime.CompilerServices;

namespace LanraVia.Portal.Petrol {
    public partial class TankerkoenigTools {
        public partial class Tags {
            /// <summary>
            /// The getter returns the backing field as stored, and the setter overwrites it with no
            /// trimming, null check or format check; for example, a value set as "  x " reads back
            /// as "  x ", spaces included.
            /// </summary>
            public string kvl_hrodesc {
                // The attribute on the getter only stops the JIT from inlining the read. The
                // setter carries its own attribute, so removing one still leaves the other
                // accessor a real call.
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehm;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    // Assignment replaces the previous reference outright, with no merge, append
                    // or change notification, so a second set discards the first value.
                    ehm = value;
                }
            }

            /// <summary>
            /// Each property owns a distinct field, so writing this one leaves kvl_hrodesc and the
            /// rest untouched. A property added here needs its own field, because sharing one would
            /// make two properties alias each other.
            /// </summary>
            public string paymentpickpoint {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehn;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehn = value;
                }
            }

            /// <summary>
            /// Nothing ties this to disusedoperator or any other property; each is stored
            /// separately, and neither is derived from the other.
            /// </summary>
            public string alt_operator {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eho;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eho = value;
                }
            }

            /// <summary>
            /// This and the other building-named properties (buildingroof, buildingusagepl,
            /// buildingtype, sourcebuilding, demolishedbuilding) each keep a separate value;
            /// reading one never falls back to another when it holds null.
            /// </summary>
            public string buildingpart {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehp;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehp = value;
                }
            }

            /// <summary>
            /// Values are kept as raw strings rather than bool, so text such as "yes", "no" or ""
            /// is stored unchanged and any interpretation is left to callers.
            /// </summary>
            public string indoor_seating {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehq;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehq = value;
                }
            }

            /// <summary>
            /// Like the properties above, this one reads and writes only its own field.
            /// </summary>
            public string stroller {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehr;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehr = value;
                }
            }

            /// <summary>
            /// The payment-prefixed properties are separate strings; there is no collection of
            /// payment entries, so enumerating them means reading each property by name.
            /// </summary>
            public string paymentraiwa {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehs;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehs = value;
                }
            }

            public string buildingroof {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eht;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eht = value;
                }
            }

            /// <summary>
            /// Stored apart from buildingroof; setting either one leaves the other as it was, so
            /// the two can disagree unless callers keep them in step.
            /// </summary>
            public string sourceroofshape {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehu;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehu = value;
                }
            }

            /// <summary>
            /// The getter has no side effect, so reading it any number of times returns the same
            /// reference until the setter runs again.
            /// </summary>
            public string tunnel {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehv;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehv = value;
                }
            }

            /// <summary>
            /// Another independent payment string; setting it to null just stores null and does not
            /// clear or change any other payment property.
            /// </summary>
            public string paymenttelephone_cards {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehw;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehw = value;
                }
            }

            /// <summary>
            /// The text is kept exactly as given, so any separators or casing inside the value pass
            /// through untouched.
            /// </summary>
            public string buildingusagepl {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehx;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehx = value;
                }
            }

            /// <summary>
            /// This is a plain field pass-through with no default, so a caller that needs a
            /// fallback must supply it itself.
            /// </summary>
            public string servicebicyclepump {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehy;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehy = value;
                }
            }

            /// <summary>
            /// Setting surface to null and then reading it gives null, and setting it to "" gives
            /// "": the getter adds no default and does not treat empty and null alike.
            /// </summary>
            public string surface {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ehz;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ehz = value;
                }
            }

            public string sourcebuilding {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eia;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eia = value;
                }
            }

            /// <summary>
            /// Nothing checks the value against other properties, so this can be set regardless of
            /// what any drink or opening-hours property holds.
            /// </summary>
            public string bistro {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eib;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eib = value;
                }
            }

            /// <summary>
            /// The three opening-hours variants are stored separately. Setting opening_hoursgarage
            /// does not fill opening_hourssales or opening_hoursservice, so any fallback between
            /// them must be done by the caller.
            /// </summary>
            public string opening_hoursgarage {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eic;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eic = value;
                }
            }

            public string opening_hourssales {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eid;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eid = value;
                }
            }

            public string opening_hoursservice {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eie;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eie = value;
                }
            }

            /// <summary>
            /// Kept apart from every other name-like property; reading int_name never consults
            /// another field when this one is null.
            /// </summary>
            public string int_name {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eif;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eif = value;
                }
            }

            /// <summary>
            /// The value is opaque to this class, which neither parses nor restricts it to a fixed
            /// set of strings.
            /// </summary>
            public string notemapping_status {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eig;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eig = value;
                }
            }

            public string contactyelp {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eih;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eih = value;
                }
            }

            /// <summary>
            /// drinkbeer, drinktea and drinkwine are three unrelated fields; the class keeps no
            /// summary of them, so a caller checking drinks must read all three.
            /// </summary>
            public string drinkbeer {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eii;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eii = value;
                }
            }

            public string drinktea {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eij;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eij = value;
                }
            }

            public string drinkwine {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eik;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eik = value;
                }
            }

            public string franchise {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eil;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eil = value;
                }
            }

            /// <summary>
            /// Stored apart from franchise; updating one leaves the other as it was, so the pair
            /// can disagree unless callers set both.
            /// </summary>
            public string franchisewikidata {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eim;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eim = value;
                }
            }

            /// <summary>
            /// generatormethod, generatoroutputelectricity, generatorplace and generatorsource are
            /// grouped by name only. The class has no rule that they are set together, so any
            /// subset may be null.
            /// </summary>
            public string generatormethod {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ein;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ein = value;
                }
            }

            /// <summary>
            /// Kept as a string and never parsed here, so numeric or not, the text stays verbatim
            /// and any parsing falls to the reader.
            /// </summary>
            public string generatoroutputelectricity {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eio;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eio = value;
                }
            }

            public string generatorplace {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eip;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eip = value;
                }
            }

            public string generatorsource {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eiq;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eiq = value;
                }
            }

            public string power {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eir;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eir = value;
                }
            }

            /// <summary>
            /// Property names are case-sensitive C# identifiers, so refEEG and refGLS differ from
            /// lower-case names such as refshell and refaral; a reflection lookup with default
            /// binding flags must match this spelling exactly.
            /// </summary>
            public string refEEG {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eis;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eis = value;
                }
            }

            public string paymentfillibri {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eit;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eit = value;
                }
            }

            public string paymentrydpay {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eiu;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eiu = value;
                }
            }

            public string imagelicense {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eiv;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eiv = value;
                }
            }

            /// <summary>
            /// Stored apart from imagelicense, so setting one never copies into or clears the
            /// other.
            /// </summary>
            public string imagelicensewikidata {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eiw;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eiw = value;
                }
            }

            public string paymentstar_flottenkarte {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eix;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eix = value;
                }
            }

            public string paymentstar_gutscheinkarte {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eiy;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eiy = value;
                }
            }

            public string refGLS {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eiz;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eiz = value;
                }
            }

            public string disusedoperator {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eja;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eja = value;
                }
            }

            /// <summary>
            /// These accessors take no lock. A reference write is atomic in .NET, so a concurrent
            /// reader sees either the old or the new string, but setting two properties one after
            /// the other is not atomic as a whole.
            /// </summary>
            public string attended {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejb;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejb = value;
                }
            }

            public string location {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejc;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejc = value;
                }
            }

            /// <summary>
            /// The upper-case LPG sits beside lower-case names, and renaming it to match would
            /// change the public member name every caller uses.
            /// </summary>
            public string LPG {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejd;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejd = value;
                }
            }

            /// <summary>
            /// fuelpremium_diesel, fuelgtd, fueloctane_95_VPower and fueldieselname are separate
            /// fields with no shared list or count, so a new fuel entry means a new property and
            /// field.
            /// </summary>
            public string fuelpremium_diesel {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eje;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eje = value;
                }
            }

            public string paymentedenred_ticket {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejf;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejf = value;
                }
            }

            public string paymentf_and_f_card {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejg;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejg = value;
                }
            }

            /// <summary>
            /// addrinclusion, addrcityhsb and addrsubdistrict are independent strings; nothing
            /// builds a combined address from them.
            /// </summary>
            public string addrinclusion {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejh;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejh = value;
                }
            }

            /// <summary>
            /// Held as a string, not a DateTime, so no parsing or culture conversion happens on set
            /// or get; the getter hands back the same string reference that was stored.
            /// </summary>
            public string sourcegeometrydate {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eji;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eji = value;
                }
            }

            public string fuelgtd {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejj;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejj = value;
                }
            }

            public string fueloctane_95_VPower {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejk;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejk = value;
                }
            }

            public string sourcead {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejl;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejl = value;
                }
            }

            public string addrcityhsb {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejm;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejm = value;
                }
            }

            public string paymentMercedesServiceCard {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejn;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejn = value;
                }
            }

            public string addrsubdistrict {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejo;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejo = value;
                }
            }

            public string boduble {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejp;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejp = value;
                }
            }

            /// <summary>
            /// A lower-case ref property that is stored independently of refEEG, refGLS and
            /// refaral.
            /// </summary>
            public string refshell {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejq;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejq = value;
                }
            }

            public string changing_tablelocation {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejr;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejr = value;
                }
            }

            public string refaral {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejs;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejs = value;
                }
            }

            /// <summary>
            /// Stored apart from contactyelp and the other contact-named properties; each is
            /// written and read on its own.
            /// </summary>
            public string contactwebsite_description {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejt;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejt = value;
                }
            }

            public string demolishedbuilding {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return eju;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    eju = value;
                }
            }

            public string fueldieselname {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejv;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejv = value;
                }
            }

            /// <summary>
            /// Kept as free text, not an enum, so any value is accepted and an unknown type is not
            /// rejected here.
            /// </summary>
            public string buildingtype {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejw;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejw = value;
                }
            }

            /// <summary>
            /// As with the rest of the class, NoInlining keeps the getter and setter here as
            /// separate JIT calls. That costs one call per access in a tight loop but does not
            /// change what is read or written.
            /// </summary>
            public string office {
                [MethodImpl (MethodImplOptions.NoInlining)]
                get {
                    return ejx;
                }

                [MethodImpl (MethodImplOptions.NoInlining)]
                set {
                    ejx = value;
                }
            }
        }
    }
}
