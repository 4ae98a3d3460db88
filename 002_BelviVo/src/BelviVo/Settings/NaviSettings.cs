/*
 * Holds navigation preferences as plain properties, with defaults set in the constructor.
 * SetDataFromProfile copies a routing profile's flags, database, truck and options in through the
 * setters. The ProfileFlags getter can rewrite the stored flags on free licenses, so reading it
 * may change state. BuildMyControl builds a vertical layout of boolean controls tied to this
 * instance, with one label enabled or disabled by the speech setting.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace BelviVo.Settings
{
    public class NaviSettings
    {
        private string activeRouteUid;
        private bool autoRecalc;
        private bool autoZoom;
        private bool speechInstructions;
        private string speechVoice;
        private Truck truck;
        private string routerDb;
        private MoreOptionFlags profileMoreOptions;
        private int roundtripProfileFlags;
        private int _flags;

        public string ActiveRouteUid
        {
            get
            {
                return activeRouteUid;
            }
            set
            {
                activeRouteUid = value;
            }
        }
        public bool AutoRecalc
        {
            get
            {
                return autoRecalc;
            }
            set
            {
                autoRecalc = value;
            }
        }
        public bool AutoZoom
        {
            get
            {
                return autoZoom;
            }
            set
            {
                autoZoom = value;
            }
        }
        public bool SpeechInstructions
        {
            get
            {
                return speechInstructions;
            }
            set
            {
                speechInstructions = value;
            }
        }
        public string SpeechVoice
        {
            get
            {
                return speechVoice;
            }
            set
            {
                speechVoice = value;
            }
        }
        public Truck Truck
        {
            get
            {
                return truck;
            }
            set
            {
                truck = value;
            }
        }
        public string RouterDb
        {
            get
            {
                return routerDb;
            }
            set
            {
                routerDb = value;
            }
        }
        public MoreOptionFlags ProfileMoreOptions
        {
            get
            {
                return profileMoreOptions;
            }
            set
            {
                profileMoreOptions = value;
            }
        }
        public int RoundtripProfileFlags
        {
            get
            {
                return roundtripProfileFlags;
            }
            set
            {
                roundtripProfileFlags = value;
            }
        }
        public int ProfileFlags
        {
            get
            {
                // Each link is null-checked before the next call, so a missing version or license
                // skips the check and returns the stored flags.
                if (QvxApp.ActualVersion != null && QvxApp.ActualVersion.GetLicense() != null && QvxApp.ActualVersion.GetLicense().IsFreeVersion())
                {
                    List<Profile> profiles = QvxApp.OemConfig.RoutingProfilesNoSubscription;
                    // If no no-subscription profile matches the stored flags, the first profile's
                    // flags replace them. Because the getter writes _flags, the reset persists for
                    // later reads. The list must be non-empty here, or First throws.
                    if (!profiles.Any(IsProfileFlagSet))
                    {
                        _flags = (int)profiles.First().Flags;
                    }
                }
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }

        public void SetDataFromProfile(Profile prfl)
        {
            // This goes through the ProfileFlags setter, which only stores the value, so the
            // free-license check is deferred until the next read.
            ProfileFlags = (int)prfl.Flags;
            RouterDb = prfl.RouterDb;
            Truck = prfl.Truck;
            ProfileMoreOptions = prfl.MoreOptions;
        }

        public StackLayout BuildMyControl()
        {
            // The label starts empty and is only enabled or disabled by the speech control's
            // change handler.
            Label voicepicker = new Label();

            var autoRecalcEnabled = new BoolSettingControl(AppResources.SettingsNaviAutoRecalc, this, "AutoRecalc", 0);

            // The handler reads SpeechInstructions after the change, so the label's enabled state
            // follows the new value.
            var args = new BoolSettingControl(Resources7.r0862, this, "SpeechInstructions", 0)
            {
                ValueChangedAction = (o1, o2) => { voicepicker.Enabled = SpeechInstructions; }
            };
            // A second control bound to the same SpeechInstructions property, without the label
            // handler.
            var argsT = new BoolSettingControl(AppResources.SettingsRoutingSpeechSettings, this, "SpeechInstructions", 0);

            // Controls are stacked in this order, so argsT appears above args and the label sits
            // last.
            return StandardLayouts.VerticalMargin(autoRecalcEnabled, argsT, args, voicepicker);
        }

        /// <summary>
        /// Fields not set here stay at their defaults: AutoRecalc is false, and ActiveRouteUid and
        /// RouterDb are null.
        /// </summary>
        public NaviSettings()
        {
            this.autoZoom = true;
            this.speechInstructions = true;
            this.speechVoice = "English (United Kingdom) - Hazel";
            this.truck = new Truck();
            this.roundtripProfileFlags = 134217858;
            this._flags = 4194688;
        }

        /// <summary>
        /// Used as the Any predicate in the ProfileFlags getter, testing each profile's flags
        /// against the current _flags through HelperX.IsFlagSet.
        /// </summary>
        private bool IsProfileFlagSet(Profile profile)
        {
            return HelperX.IsFlagSet(_flags, (int)profile.Flags);
        }
    }
}
