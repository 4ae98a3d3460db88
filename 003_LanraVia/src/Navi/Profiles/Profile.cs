using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace LanraVia.Navi.Profiles
{
    /// <summary>
    /// A routing profile: vehicle and optimisation, the engine that routes, the routing data
    /// file of offline engines, options to avoid and the truck.
    /// </summary>
    public class Profile
    {
        const OptionFlags EngineMask = OptionFlags.Itinero4 | OptionFlags.Ors | OptionFlags.OrsPreview | OptionFlags.MAPSFORGE
            | OptionFlags.VectorScout | OptionFlags.VectorW2 | OptionFlags.RoutingCar | OptionFlags.RoutingCarFunctional
            | OptionFlags.RoutingNoSubscription | OptionFlags.OL21167 | OptionFlags.OL22522 | OptionFlags.OL42221;

        const OptionFlags VehicleMask = OptionFlags.Car | OptionFlags.Bicycle | OptionFlags.Pedestrian;

        [JsonConstructor]
        public Profile(OptionFlags flags)
        {
            Flags = flags;
        }

        public Profile(OptionFlags flags, string routerDb, Truck truck)
            : this(flags)
        {
            RouterDb = routerDb;
            Truck = truck;
        }

        public Profile(int flags, string routerDb, Truck truck)
            : this((OptionFlags)flags, routerDb, truck)
        {
        }

        /// <summary>
        /// Makes every profile's text name its engine too.
        /// </summary>
        public static bool IncludeEgineInToString { get; set; }

        /// <summary>
        /// The profile without routing (straight lines).
        /// </summary>
        public static Profile NoProfile => new Profile(OptionFlags.None);

        public OptionFlags Flags { get; }

        [JsonIgnore]
        public OptionFlags Engine => Flags & EngineMask;

        public MoreOptionFlags MoreOptions { get; set; }

        /// <summary>
        /// The routing data file of an offline engine.
        /// </summary>
        public string RouterDb { get; set; }

        public Truck Truck { get; set; }

        [JsonIgnore]
        public bool IsTruck => Truck != null && (Flags & VehicleMask) != OptionFlags.Bicycle && (Flags & VehicleMask) != OptionFlags.Pedestrian;

        /// <summary>
        /// True when the engine routes offline from a routing data file.
        /// </summary>
        [JsonIgnore]
        public bool HasRouterDb => Engine == OptionFlags.Itinero4;

        /// <summary>
        /// True without an engine: points are joined by straight lines.
        /// </summary>
        [JsonIgnore]
        public bool IsOffroad => Engine == OptionFlags.None;

        /// <summary>
        /// A page about the engine, where there is one.
        /// </summary>
        public string EngineWiki { get; set; }

        public bool HasFlag(OptionFlags flag)
        {
            return flag != OptionFlags.None && (Flags & flag) == flag;
        }

        public bool HasOption(MoreOptionFlags option)
        {
            return (MoreOptions & option) == option && option != 0;
        }

        static string Names(OptionFlags flags)
        {
            var names = new List<string>();
            foreach (OptionFlags f in new[] { OptionFlags.Car, OptionFlags.Bicycle, OptionFlags.Pedestrian, OptionFlags.Fastest, OptionFlags.SHORTEST })
                if ((flags & f) == f)
                    names.Add(f.ToString());
            return string.Join(", ", names);
        }

        /// <summary>
        /// Vehicle and optimisation in words.
        /// </summary>
        [JsonIgnore]
        public string Hint => IsOffroad ? "Offroad" : Names(Flags);

        /// <summary>
        /// False with the reason when the profile cannot route: none chosen, or an offline
        /// engine without its routing data file.
        /// </summary>
        public static bool IsOk(Profile profile, out string error)
        {
            error = null;
            if (profile == null)
            {
                error = "No routing profile";
                return false;
            }
            if (profile.HasRouterDb && string.IsNullOrEmpty(profile.RouterDb))
            {
                error = "No routing data file chosen";
                return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Profile p && p.Flags == Flags && p.MoreOptions == MoreOptions && p.RouterDb == RouterDb;
        }

        public override int GetHashCode()
        {
            return (int)Flags ^ (int)MoreOptions;
        }

        public override string ToString()
        {
            string text = IsOffroad ? "Offroad" : Names(Flags);
            if (IncludeEgineInToString && Engine != OptionFlags.None)
                text = (Engine + " " + text).Trim();
            return text;
        }
    }
}
