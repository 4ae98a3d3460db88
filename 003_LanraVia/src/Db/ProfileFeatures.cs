using System.Collections.Generic;
using LanraVia.Navi.Profiles;
using Wj;

namespace LanraVia.Db
{
    public static class ProfileFeatures
    {
        /// <summary>
        /// The features of the edition a route of the profile needs: none off the road; routing,
        /// and offline routing with a router database, and the full options when any option is
        /// set.
        /// </summary>
        public static List<Qjd> GetRequiredFeatures(Profile a_profile)
        {
            var features = new List<Qjd>();
            if (a_profile == null || a_profile.IsOffroad)
                return features;
            features.Add(Qjd.Routing);
            if (a_profile.HasRouterDb)
                features.Add(Qjd.OfflineRouting);
            if (a_profile.MoreOptions != 0)
                features.Add(Qjd.RoutingOptionsFull);
            return features;
        }
    }
}
