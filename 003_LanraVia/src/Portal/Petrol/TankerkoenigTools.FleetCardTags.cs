/*
 * Adds more nullable string properties to the nested Tags class. Each property only reads and
 * writes its own backing field. Nothing here parses, validates or converts a value, so any string,
 * including null or empty, comes back exactly as it was set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;


namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Every property in this class follows the same pattern: the getter returns the field
            /// and the setter assigns it. Changing the storage means editing both accessors of a
            /// property together.
            /// </summary>
            public string? changing_table { get => dqc; set => dqc = value; }
            public string? drive_through { get => dqd; set => dqd = value; }
            /// <summary>
            /// The payment-prefixed properties are independent strings. Setting one never touches
            /// another, so no combined payment state is derived here.
            /// </summary>
            public string? paymentEVFTankkarte { get => dqe; set => dqe = value; }
            public string? goods { get => dqf; set => dqf = value; }
            public string? paymentcard_lokal { get => dqg; set => dqg = value; }
            public string? paymenteurotrafic { get => dqh; set => dqh = value; }
            public string? paymentmol { get => dqi; set => dqi = value; }
            public string? paymentprepaid_mobility { get => dqj; set => dqj = value; }
            public string? paymenttotal_club { get => dqk; set => dqk = value; }
            public string? paymenttotal_whash { get => dql; set => dql = value; }
            /// <summary>
            /// url and urllpg are separate strings that go to different fields. Nothing checks that
            /// either holds a well-formed address.
            /// </summary>
            public string? url { get => dqm; set => dqm = value; }
            public string? paymentloyalty_card { get => dqn; set => dqn = value; }
            public string? sourcename { get => dqo; set => dqo = value; }
            public string? namenl { get => dqp; set => dqp = value; }
            public string? fueldiesel_hvo_20 { get => dqq; set => dqq = value; }
            public string? covered { get => dqr; set => dqr = value; }
            public string? urllpg { get => dqs; set => dqs = value; }
            public string? wikipedia { get => dqt; set => dqt = value; }
            public string? paymentec { get => dqu; set => dqu = value; }
            public string? paymenteurowag { get => dqv; set => dqv = value; }
            public string? paymentticket_plus_card { get => dqw; set => dqw = value; }
            public string? opening_hourssigned { get => dqx; set => dqx = value; }
            public string? fueldiesel_extra { get => dqy; set => dqy = value; }
            public string? paymentfuel_card { get => dqz; set => dqz = value; }
            public string? paymentmobile_phone { get => dra; set => dra = value; }
            public string? self_checkout { get => drb; set => drb = value; }
            public string? paymenttankpool24 { get => drc; set => drc = value; }
            public string? servicevehicletyres { get => drd; set => drd = value; }
            /// <summary>
            /// last_checked is kept as plain text rather than a date, so whatever format arrives is
            /// stored unchanged. Any comparison or parsing has to happen wherever the value is
            /// used.
            /// </summary>
            public string? last_checked { get => drf; set => drf = value; }
            public string? owner { get => drg; set => drg = value; }
            public string? sourceopening_hours { get => drh; set => drh = value; }
            public string? paymentfleet_card { get => dri; set => dri = value; }
            public string? paymentticket_plus { get => drj; set => drj = value; }
            public string? servicevehiclecar_wash { get => drk; set => drk = value; }
            public string? supermarket { get => drl; set => drl = value; }
            public string? paymentraiffeisen_card { get => drm; set => drm = value; }
            public string? fuelsupreme { get => drn; set => drn = value; }
            public string? fuelHGV_yes { get => dro; set => dro = value; }
            public string? suburb { get => drp; set => drp = value; }
            public string? rentlpg_bottles { get => drq; set => drq = value; }
            public string? currencyothers { get => drr; set => drr = value; }
            public string? fuelkerosene { get => drs; set => drs = value; }
            public string? paymentcredit_cardsconditional { get => drt; set => drt = value; }
            public string? seamarkinformation { get => dru; set => dru = value; }
            public string? paymentdiscover_card { get => drv; set => drv = value; }
            public string? paymentjcb { get => drw; set => drw = value; }
            public string? toiletsaccess { get => drx; set => drx = value; }
            public string? toiletsfee { get => dry; set => dry = value; }
            public string? toiletssupervised { get => drz; set => drz = value; }
            public string? waterway { get => dsa; set => dsa = value; }
            /// <summary>
            /// Names such as fuelcgh2_700 and fuelb7 are used as they stand. The accessor behaves
            /// like every other property and adds nothing based on the name.
            /// </summary>
            public string? fuelcgh2_700 { get => dsb; set => dsb = value; }
            public string? paymentbankaxess { get => dsc; set => dsc = value; }
            public string? ft_link { get => dsd; set => dsd = value; }
            public string? old_brand { get => dse; set => dse = value; }
            public string? wheelchairaccess { get => dsf; set => dsf = value; }
            public string? paymentlomo { get => dsg; set => dsg = value; }
            public string? internet_accessdescription { get => dsh; set => dsh = value; }
            public string? paymentbebeco { get => dsi; set => dsi = value; }
            public string? fuelb7 { get => dsj; set => dsj = value; }
            public string? boat { get => dsk; set => dsk = value; }
            public string? motor_vehicle { get => dsl; set => dsl = value; }
            public string? safetymaskcovid19 { get => dsm; set => dsm = value; }
            public string? rent { get => dsn; set => dsn = value; }
            /// <summary>
            /// The last property follows the same field-forwarding rule, so adding a property means
            /// pairing a new name with its own distinct field.
            /// </summary>
            public string? paymenteni { get => dso; set => dso = value; }
        }
    }
}
