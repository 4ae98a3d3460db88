/*
 * Holds a flat set of optional station attributes as string properties on the nested Tags type,
 * declared inside the partial TankerkoenigTools class so these members merge with any other
 * declaration of Tags at compile time. Every property is a public auto-property with no attribute
 * and no initializer, so a name-based serializer binds each one purely from its identifier and
 * leaves it null when the input lacks that key. Because every value is a string, binding never
 * fails on format, and any reader that needs a number or flag must parse the text itself.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Collections.Concurrent;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {


        public partial class Tags
        {
            /// <summary>
            /// Each property below follows the same pattern: a default getter and setter over a
            /// hidden backing field that starts as null, so a tag that was never set and a tag
            /// absent from the input read the same.
            /// </summary>
            public string electricity
            {
                get;
                set;
            }
            public string notenl
            {
                get;
                set;
            }
            public string paymentopendrive_flottenkarte
            {
                get;
                set;
            }
            public string paymentstar_fottenkarte
            {
                get;
                set;
            }
            public string paymentgpay
            {
                get;
                set;
            }
            public string paymentpay
            {
                get;
                set;
            }
            public string paymentcard
            {
                get;
                set;
            }
            public string check
            {
                get;
                set;
            }
            public string noname
            {
                get;
                set;
            }
            public string fuelcarbamide
            {
                get;
                set;
            }
            /// <summary>
            /// Kept as text rather than a number, so a value containing letters or a range is
            /// stored exactly as given; callers that need a numeric value must parse it and handle
            /// failure themselves.
            /// </summary>
            public string addrnumber
            {
                get;
                set;
            }
            public string fuelfuel_oil
            {
                get;
                set;
            }
            public string fuelgnr
            {
                get;
                set;
            }
            public string old_operator
            {
                get;
                set;
            }
            public string paymenteurocard
            {
                get;
                set;
            }
            public string fueltweetakt
            {
                get;
                set;
            }
            public string outdoor_seating
            {
                get;
                set;
            }
            public string paymentgulf_card
            {
                get;
                set;
            }
            public string paymenthoyer_card
            {
                get;
                set;
            }
            public string abandonedamenity
            {
                get;
                set;
            }
            public string fueldiesel_ultimate
            {
                get;
                set;
            }
            public string capacityhgv
            {
                get;
                set;
            }
            public string opening_hoursself_service
            {
                get;
                set;
            }
            public string paymentmyone
            {
                get;
                set;
            }
            public string gosmore_note
            {
                get;
                set;
            }
            public string todo
            {
                get;
                set;
            }
            public string sourceaddrhousenumber
            {
                get;
                set;
            }
            public string beverages
            {
                get;
                set;
            }
            /// <summary>
            /// Mixed case matters for binding: Newtonsoft.Json tries an exact name match and then
            /// falls back to a case-insensitive one, whereas XmlSerializer compares element names
            /// exactly.
            /// </summary>
            public string fuelJetA1
            {
                get;
                set;
            }
            public string paymentaral_plus
            {
                get;
                set;
            }
            public string paymentdiners
            {
                get;
                set;
            }
            /// <summary>
            /// Digits and underscores are legal after the first character of a C# identifier, so
            /// under default naming this property binds to a key spelled exactly fuel1_33.
            /// </summary>
            public string fuel1_33
            {
                get;
                set;
            }
            /// <summary>
            /// Because private is a reserved word in C#, the identifier carries a leading
            /// underscore; a serializer using default naming therefore expects the key _private,
            /// not private.
            /// </summary>
            public string _private
            {
                get;
                set;
            }
            public string paymentata
            {
                get;
                set;
            }
            public string sourceurl
            {
                get;
                set;
            }
            public string mobile
            {
                get;
                set;
            }
            public string is_incity
            {
                get;
                set;
            }
            public string paymenttnd
            {
                get;
                set;
            }
            public string full_serviceconditional
            {
                get;
                set;
            }
            public string self_serviceconditional
            {
                get;
                set;
            }
            public string post_officecollection_times
            {
                get;
                set;
            }
            public string post_officedelivery_times
            {
                get;
                set;
            }
            public string refDHL
            {
                get;
                set;
            }
            public string paymentmembership_card
            {
                get;
                set;
            }
            /// <summary>
            /// The removed-prefixed properties from here on are independent strings; nothing in
            /// this type copies or compares them with any other property, so each must be read on
            /// its own.
            /// </summary>
            public string removedbrand
            {
                get;
                set;
            }
            public string removedbrandwikidata
            {
                get;
                set;
            }
            public string removedbrandwikipedia
            {
                get;
                set;
            }
            public string removedname
            {
                get;
                set;
            }
            public string removedopening_hours
            {
                get;
                set;
            }
            public string addrcitysimc
            {
                get;
                set;
            }
            public string paymentmoveri_card
            {
                get;
                set;
            }
            public string refUPS
            {
                get;
                set;
            }
            public string post_officeservices
            {
                get;
                set;
            }
            public string fuelHGV_dieselname
            {
                get;
                set;
            }
            public string brandwebsite
            {
                get;
                set;
            }
            public string motorway_direction
            {
                get;
                set;
            }
            public string designation
            {
                get;
                set;
            }
            public string wheelchairDienstRufSystem
            {
                get;
                set;
            }
            public string bin
            {
                get;
                set;
            }
            public string wifi
            {
                get;
                set;
            }
            public string vehicle
            {
                get;
                set;
            }
            public string paymentikea_card
            {
                get;
                set;
            }
            public string paymentjet_card
            {
                get;
                set;
            }
            /// <summary>
            /// Last member; adding a tag means adding another property in this same form, and its
            /// identifier alone decides which key it binds to under default naming.
            /// </summary>
            public string paymentcb
            {
                get;
                set;
            }
        }


    }
}
