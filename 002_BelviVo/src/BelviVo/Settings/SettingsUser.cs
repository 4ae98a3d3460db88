/*
 * Keeps user-level settings (connections, a string-to-string key store and a flag for keeping
 * cloud credentials) and converts them to and from JSON. Save serialises the whole object, first
 * emptying Keys when called with appquit true while SaveCloudCredentials is false. Load parses a
 * string back and falls back to a fresh Default when parsing fails. lSo chains the two calls to
 * produce a new instance from this one's JSON, and JSJ builds a group box holding one
 * BoolSettingControl tied to this object.
 */
namespace BelviVo.Settings
{
    using Eto.Forms;
    using BelviVo;
    using BelviVo.Settings.Controls;
    using System;
    using System.Collections.Generic;
    using LanraVia;
    using LanraVia.Db;
    using LanraVia.Localization;

    public class SettingsUser
    {
        // Fields
        private readonly string version;
        /// <summary>
        /// The constructor does not set this field, so a plain new instance has null here; only
        /// Default fills in an empty list.
        /// </summary>
        private List<Connection> connections;
        private Dictionary<string, string> keys;
        private bool saveCloudCredentials;

        // Methods
        public Control JSJ()
        {
            BoolSettingControl keepCredentials = new BoolSettingControl((string)AppResources.SettingsCloudKeepCredentials, this, (string)Wj.SJ0.Q903(138172), 0);
            GroupBox groupBox = new GroupBox();
            groupBox.Text = (string)Wj.SJ0.Q903(138216);
            groupBox.Content = BelviVo.UI.StandardLayouts.VerticalMargin(new object[] { keepCredentials });
            return groupBox;
        }

        public SettingsUser lSo()
        {
            // Save(false) leaves Keys intact, so the copy keeps them. The result is a separate
            // object, or Default if the JSON does not parse back.
            return Load(this.Save(false));
        }

        internal static SettingsUser Default
        {
            get
            {
                // Each access builds a new object, so callers never share a single default
                // instance.
                return new SettingsUser { Connections = new List<Connection>() };
            }
        }

        internal static SettingsUser Load(object inifilecontent)
        {
            try
            {
                SettingsUser settings = LanraVia.HelperX.DeserialiseJsonString<SettingsUser>((string)inifilecontent, false);
                if (settings != null)
                {
                    return settings;
                }
            }
            catch (Exception)
            {
            }

            // Reached when deserialising returns null or when any exception is thrown, including
            // the cast failure when the argument is not a string.
            return Default;
        }

        internal string Save(bool appquit = false)
        {
            if (appquit && !this.SaveCloudCredentials)
            {
                // This clears the live dictionary, not just the output, so this instance also
                // loses its keys.
                this.Keys.Clear();
            }

            return LanraVia.HelperX.SerialiseJsonStringFull<SettingsUser>(this);
        }

        public SettingsUser()
        {
            this.version = (string)Wj.SJ0.Q903(138230);
            this.keys = new Dictionary<string, string>();
            this.saveCloudCredentials = true;
        }

        // Properties
        public string Version
        {
            get
            {
                return this.version;
            }
        }

        public List<Connection> Connections
        {
            get
            {
                return this.connections;
            }
            set
            {
                this.connections = value;
            }
        }

        public Dictionary<string, string> Keys
        {
            get
            {
                return this.keys;
            }
            set
            {
                this.keys = value;
            }
        }

        public bool SaveCloudCredentials
        {
            get
            {
                return this.saveCloudCredentials;
            }
            set
            {
                this.saveCloudCredentials = value;
            }
        }
    }
}
