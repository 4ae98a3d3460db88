/*
 * Stores one string per Providers value in a dictionary that is created only on the first SetKey.
 * Reads and removals accept a null dictionary, returning an empty string or doing nothing.
 */
using System.Collections.Generic;
using LanraVia.Live.Cloud;

namespace BelviVo.Settings
{
    public class CloudSettings
    {
        private Dictionary<Providers, string> keys;

        public Dictionary<Providers, string> Keys
        {
            get
            {
                return keys;
            }
            set
            {
                keys = value;
            }
        }

        /// <summary>
        /// A null dictionary and a missing provider both give string.Empty, so callers cannot tell
        /// an unset key from a stored empty one.
        /// </summary>
        public string GetKey(Providers key)
        {
            return Keys != null && Keys.ContainsKey(key) ? Keys[key] : string.Empty;
        }

        public void SetKey(Providers key, string value)
        {
            if (Keys == null)
            {
                Keys = new Dictionary<Providers, string>();
            }

            // The indexer overwrites any existing value for the provider.
            Keys[key] = value;
        }

        public void RemoveKey(Providers key)
        {
            if (Keys != null && Keys.ContainsKey(key))
            {
                Keys.Remove(key);
            }
        }
    }
}
