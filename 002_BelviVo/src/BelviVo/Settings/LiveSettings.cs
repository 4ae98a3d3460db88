using System;

namespace BelviVo.Settings
{
    /// <summary>
    /// Live settings for the app, such as sharing location.
    /// </summary>
    public class LiveSettings
    {
        /// <summary>
        /// The id of the person to share updates with.
        /// </summary>
        public string ShareMyID { get; set; }

        /// <summary>
        /// The uid of myself as seen by the application.
        /// </summary>
        public string ShareMyUID { get; set; }

        /// <summary>
        /// The default message to the shared person.
        /// </summary>
        public string ShareMessage { get; set; }

        /// <summary>
        /// The keys to make available.
        /// </summary>
        public string SharedKeys { get; set; }

        /// <summary>
        /// Set to share the current location.
        /// </summary>
        public bool ShareMyLocation { get; set; }

        /// <summary>
        /// The intervall between posting location updates in seconds.
        /// </summary>
        public int ShareIntervallSeconds { get; set; }

        /// <summary>
        /// The intervall between polling for location updates.
        /// </summary>
        public int SharedPollingIntervallSeconds { get; set; }

        /// <summary>
        /// Creates a clone of this
        /// </summary>
        /// <returns></returns>
        public LiveSettings Clone()
        {
            // MemberwiseClone makes a shallow copy. Every property is a string, bool or int, so
            // assigning on the copy leaves the original unchanged. A mutable reference-typed
            // property added later would be shared between both.
            return this.MemberwiseClone() as LiveSettings;
        }

        /// <summary>
        /// Clears the sharing setttings when no id to share with is set.
        /// </summary>
        public void ClearSharedSettings()
        {
            // Runs only when no id is set. In that case, stale keys and message are dropped even
            // if non-empty. A null id becomes "", so afterwards these three fields are never null.
            if (String.IsNullOrEmpty(ShareMyID))
            {
                ShareMyID = "";
                SharedKeys = "";
                ShareMessage = "";
            }
        }

        /// <summary>
        /// Default ctor
        /// </summary>
        public LiveSettings()
        {
            // Defaults in seconds: post every 60, poll every 30, so polling happens twice per
            // posting interval.
            ShareIntervallSeconds = 60 ; 
            SharedPollingIntervallSeconds = 30;
        }
    }
}
