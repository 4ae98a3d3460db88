/*
 * Builds an Eto panel for choosing a routing engine, a router database file, a profile within that
 * engine, avoid-options and truck parameters, and hands the combined Profile to OnParameterChanged
 * subscribers. The pickers form a chain: the engine sets the file list, engine plus file give the
 * supported profiles through a RouteEx navigator, and the chosen profile gives the option flags.
 * Each change handler detaches all picker events, refreshes the later pickers in that order,
 * raises the event, then reattaches them, so its own updates do not re-enter the handlers. The
 * Profile setter runs the same cascade from a stored profile. The last chosen file and the
 * one-time file check are static, so all instances share them.
 */
using Eto.Forms;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Wj;
using static LanraVia.Localization.AppResources;

namespace BelviVo.UI.Routing
{
    /// <summary>
    /// Provide profile selection etc.
    /// </summary>
    public class RoutingParameterControl
    {
        TruckParameterControl _truckParamsControl;
        OptionPicker<Profile> _pickProfile; // bicycle, car, ...
        OptionPicker<Profile> _pickEngine; // Ors, Ravi, ...
        OptionPicker<String> _pickRoutingfile;
        FlagsPickerCheckbox<MoreOptionFlags> _pickOptions;
        ExpanderEx _expander;
        Eto.Forms.LinkButton _help;
        /// <summary>
        /// Width values passed to every OptionPicker constructor; both are fixed in the
        /// constructor.
        /// </summary>
        readonly int _w1 ;
        readonly int _w2 ;
        /// <summary>
        /// Navigator wrapper rebuilt by UpdateProfileList; UpdateMoreOptions reads it, so the
        /// profile list must be refreshed before the options.
        /// </summary>
        LanraVia.Db.RouteEx rtx ;

        public RoutingParameterControl(bool preview_switch)
        {
            _w1 = 65;
            _w2 = 180;

            // Lists routing files first, then listens for changes so that later database changes
            // rerun UpdateRouterDb with picker events detached.
            LanraVia.Navi.RouterDbFactory.RefresRoutingFiles();
            LanraVia.Navi.RouterDbFactory.OnRouterDbsChanged += RefreshRouterDbs;

            // Static setting that affects every Profile's text; UpdateProfileList removes the
            // engine's own text from each profile's text to build its labels.
            Profile.IncludeEgineInToString = true;

            _pickEngine = new OptionPicker<Profile>(AppResources.RoutingProvider, _w1, _w2, 0);

            // Chooses one of four engine lists: under this condition, an empty list when
            // previewing, or else the no-subscription list; otherwise the full list, or a single
            // OrsPreview profile when previewing.
            if (QvxApp.ActualVersion.a1hc().Do())
            {
                if (preview_switch)
                {
                    _pickEngine.Values = new List<Profile>();
                    Wj.zjI.clJ();
                }
                else
                    _pickEngine.Values = QvxApp.OemConfig.RoutingProfilesNoSubscription;
            }
            else if (!preview_switch)
                _pickEngine.Values = QvxApp.OemConfig.RoutingProfiles;
            else
                _pickEngine.Values = new List<Profile>() { new Profile(OptionFlags.OrsPreview) };

            _pickProfile = new OptionPicker<Profile>(AppResources.RoutingProviderOptions, _w1, _w2, 0);

            _pickRoutingfile = new OptionPicker<String>(SJ0.Q903(153164), _w1, _w2, 0);
            _pickOptions = new FlagsPickerCheckbox<MoreOptionFlags>(AppResources.TextAvoid);

            _truckParamsControl = new TruckParameterControl();
            
            _truckParamsControl.Visible = false;

            _help = new LinkButton()
            {
                Text = SJ0.Q903(145120),
                Visible = true,
            };

            // OnHelpClick opens the wiki address that UpdateStaticValues stores in the button's
            // Tag.
            _help.Click += OnHelpClick;
        }

        /// <summary>
        /// The base constructor never subscribes picker events; assigning Profile here runs the
        /// full cascade and then subscribes them, so changes are reported from then on.
        /// </summary>
        public RoutingParameterControl(NaviSettings settings, bool preview_switch) : this(preview_switch)
        {
            Profile p = new Profile(settings.ProfileFlags, settings.RouterDb, settings.Truck);
            p.MoreOptions = settings.ProfileMoreOptions;
            Profile = p;
        }

        public bool Enabled
        {
            set
            {
                // Covers the four pickers; the truck panel is not part of this assignment.
                _pickProfile.Enabled = _pickEngine.Enabled = _pickRoutingfile.Enabled = _pickOptions.Enabled = value;
            }
        }
        /// <summary>
        /// retrieve control
        /// </summary>
        /// <returns></returns>
        public Eto.Forms.Control CreateControl(bool expandable)
        {
            // combo for profile selection 
            Eto.Forms.StackLayout p = new StackLayout() { Spacing = 3, Orientation=Orientation.Vertical };

            {
                p.Items.Add(_pickEngine); // combo for engine selection
                p.Items.Add(_pickRoutingfile); //info for used routing data

                p.Items.Add(StandardLayouts.CenterVertical(_pickProfile, _help)); //combo and info button

                p.Items.Add(_truckParamsControl);

                p.Items.Add(_pickOptions);

                // The expander is created only here, so title updates made before this call return
                // early.
                _expander = new ExpanderEx(SJ0.Q903(153184), expandable, true);

                _expander.Header = new Label(); // just an empty label to expand left

                _expander.Content = p;

                _expander.ExpandedChanged += OnExpandedChanged;
            }

            // Brings the title up to date now, since earlier Profile assignments ran before the
            // expander existed.
            UpdateExpanderTitle();

            return _expander;
        }

        /// <summary>
        /// Notification when new routing profile parameter are available
        /// 
        /// Clients should act on this event and update the route
        /// </summary>
        
        public event ParameterChangedDelegate OnParameterChanged;

        void RaiseParameterChanged()
        {
            // Reading Profile copies the current options, file and truck values into the selected
            // profile before it is sent.
            Profile p = Profile;

            if (p == null)
                return;

            ParameterChangedDelegate e;

            // Copies the delegate before testing it; with no profile selected or no subscribers
            // nothing is raised.
            if ((e = OnParameterChanged) == null)
                return;

            e(p);
        }

        /// <summary>
        /// event to be triggered on new values for <code><see cref="Profile"/></code>.
        /// 
        /// This is either the profile id (bicycle, car, ...) or the router engine id  (Ravi, Ors, ...)
        /// </summary>
        public Profile Profile
        {
            get
            {
                // The selected item itself is changed in place and also cached in _p, so later
                // comparisons and UpdateRouterDb see these values.
                Profile p = _pickProfile.SelectedItem;

                if (p != null)
                {
                    p.MoreOptions = _pickOptions.Value;

                    // Engines without a database get an empty RouterDb, not null.
                    p.RouterDb = p.HasRouterDb ? _pickRoutingfile.SelectedItem : string.Empty;

                    if (p.HasRouterDb)
                    {
                        // Remembered statically so that UpdateRouterDb can fall back to the last
                        // file used when a profile names none.
                        lastrdb = _pickRoutingfile.SelectedItem; 
                    }

                    // get options //
                    p.Truck = _truckParamsControl.Parameter;
                }

                _p = p; return p;
            }

            set
            {
                // Equal to the cached profile means nothing to do, and no events are raised.
                if (value.Equals(_p)) // no changes needed
                    return;

                // Detached so the picker updates below do not run the change handlers and raise
                // events part-way through.
                UnsubscribeEvents();

                _p = value;

               try {

                    // With no engine selected, UpdateRouterDb and UpdateProfileList return at
                    // once, leaving their pickers as they were.
                    if (_p.Engine == OptionFlags.Ors)
                        _pickEngine.SelectedItem = null;

                    else // select engine
                        _pickEngine.SetSelectedItem(_pickEngine.Values.FirstOrDefault((Profile x) => x.Engine == value.Engine));

                    UpdateRouterDb();

                    UpdateProfileList();

                    UpdateMoreOptions();

                    _truckParamsControl.SetProfile(value);

                    // If the requested file is not available, the stored profile takes the file
                    // actually selected, and subscribers are told directly.
                    if (value.HasRouterDb && value.RouterDb != _pickRoutingfile.SelectedItem)
                    {
                        _p.RouterDb = _pickRoutingfile.SelectedItem; // Update selection

                        ParameterChangedDelegate e = OnParameterChanged;
                        if (e != null) 
                            e(_p);
                    }

                    UpdateExpanderTitle();

                    UpdateStaticValues();
                }
                catch (Exception) { ; }

                // Reached even when a step above threw, because those exceptions are swallowed, so
                // handlers are always reattached.
                SubscribeEvents();
            }
        }

        // Update Editor for router database filenames (and enable it when needed)
        private void UpdateRouterDb()
        {
            try
            {
                Profile p = _pickEngine.SelectedItem;

                if (p == null)
                    return;

                // Only the Itinero4 engine triggers the one-time file check.
                if (p.Engine == OptionFlags.Itinero4)
                    CheckRoutingFiles();

                // Labels are set before values.
                _pickRoutingfile.ValueLabels = LanraVia.Navi.RouterDbFactory.GetNames(p.Engine);

                _pickRoutingfile.Values = LanraVia.Navi.RouterDbFactory.GetFiles(p.Engine);

                _pickRoutingfile.Visible = p.HasRouterDb;

                string selection;

                // Selection order is the profile's own file, then the last file used, then an
                // empty name; for example, with no profile file and a stored last file X, X is
                // tried.
                if (!string.IsNullOrEmpty(_p.RouterDb))
                    selection = _p.RouterDb;
                else if (!string.IsNullOrEmpty(lastrdb))
                    selection = lastrdb;
                else
                    selection = "";

                if (_pickRoutingfile.SetSelectedItem(selection))
                    return;

                // When that name is not in the list, the factory looks for a file for Itinero4
                // from the stored name; if that also fails, the selection is cleared.
                _p.RouterDb = LanraVia.Navi.RouterDbFactory.FindFile(_p.RouterDb, OptionFlags.Itinero4, "");

                if (!_pickRoutingfile.SetSelectedItem(_p.RouterDb))
                    _pickRoutingfile.SelectedItem = null;
            }
            catch (Exception) { ; }
        }

        private void CheckRoutingFiles()
        {
                // Static flag, so the check runs at most once for all instances.
                if (_checked)
                    return;

                _checked = true;

                // Eto's UITimer interval is in seconds; the messages are deferred so they appear
                // after the current UI work finishes.
                var timer = new Eto.Forms.UITimer
                {
                    Interval = 2,
                };

                timer.Elapsed += (s, e) =>
                {
                    // Stopped first so the prompts appear only once.
                    timer.Stop();

                    string deleteQuestion;

                    // Offers to delete old files and reports the result only if the user agrees.
                    if (LanraVia.Navi.RouterDbFactory.CheckDeleteOldQmr(out deleteQuestion))
                    {
                        if (Helper.MessageBoxShowYesNo(deleteQuestion, null, MessageBoxDefaultButton.Default))
                        {
                            string result;
                            LanraVia.Navi.RouterDbFactory.DeleteOldQmr(out result);
                            Helper.Message(result, MessageBoxType.Information);
                        }
                    }

                    string MessageText;

                    // Informs the user when no file is found.
                    if (!LanraVia.Navi.RouterDbFactory.CheckIsThereAnyQmr(out MessageText))
                        Helper.Message(MessageText, MessageBoxType.Information);
                };

                timer.Start();
        }

        private void RefreshRouterDbs()
        {
            UnsubscribeEvents();

            // Only refreshes the file list; profiles and options are not rebuilt and no event is
            // raised.
            UpdateRouterDb();

            SubscribeEvents();
        }

        void SubscribeEvents()
        {
            // Must stay paired with UnsubscribeEvents; adding handlers twice without removing them
            // would run each handler twice per change.
            _pickRoutingfile.OnNewValue += OnRoutingFileChanged;
            _pickProfile.OnNewValue += OnProfileChanged;
            _truckParamsControl.OnNewValue += OnTruckChanged;
            _pickOptions.OnNewValue += OnOptionsChanged;
            _pickEngine.OnNewValue += OnEngineChanged;
        }

        void UnsubscribeEvents()
        {
            _pickEngine.OnNewValue -= OnEngineChanged;
            _pickProfile.OnNewValue -= OnProfileChanged;
            _pickRoutingfile.OnNewValue -= OnRoutingFileChanged;
            _pickOptions.OnNewValue -= OnOptionsChanged;
            _truckParamsControl.OnNewValue -= OnTruckChanged;
        }

        private void OnRoutingFileChanged(String newval)
        {
            UnsubscribeEvents();

            // The supported profiles depend on the file, and the options depend on the profile,
            // hence this order.
            UpdateProfileList();

            /// options might have changed
            UpdateMoreOptions();

            // Ok, new value has been selected ... ( Trigger event ) 

            // this does that binding of the dropdown in sidebar
            RaiseParameterChanged();

            SubscribeEvents();
        }

        private void OnProfileChanged(Profile newval)
        {
            // A null value comes from an emptied list and is ignored.
            if (newval == null)
                return;

            UnsubscribeEvents();

            // check  possibly enabling truck options
            _truckParamsControl.SetProfile(newval);

            // new options are available:
            UpdateMoreOptions();

            // Refreshes the help tooltip for the new profile.
            UpdateStaticValues();

            // this does that binding of the dropdown in sidebar
            RaiseParameterChanged();

            SubscribeEvents();
        }


        private void OnOptionsChanged(MoreOptionFlags newval)
        {
            UnsubscribeEvents();

            // Ok, new value has been selected ... ( Trigger event ) 

            // this does that binding of the dropdown in sidebar
            RaiseParameterChanged();

            SubscribeEvents();
        }

        private void OnTruckChanged(Truck newval)
        {
            UnsubscribeEvents();

            // Ok, new value has been selected ...  trigger event

            // this does that binding of the dropdown in sidebar
            RaiseParameterChanged();

            SubscribeEvents();
        }

        /// <summary>
        /// This method will update profile drop down list
        /// </summary>
        private void OnEngineChanged(Profile newprofile)
        {
            // Ignored when the engine selection is cleared.
            if (newprofile == null)
                return;

            UnsubscribeEvents();

            // Update router database file
            UpdateRouterDb();

            UpdateProfileList();

            // Update options
            UpdateMoreOptions();

            // this does that binding of the dropdown in sidebar
            RaiseParameterChanged();

            SubscribeEvents();
        }

        /// <summary>
        /// This method will update profile drop down list
        /// </summary>
        private void UpdateProfileList()
        {
            try
            {
                Profile ps = _pickEngine.SelectedItem;

                if (ps == null)
                    return;

                // The engine's profile carries the chosen file so the navigator reports what that
                // file supports.
                ps.RouterDb = _pickRoutingfile.SelectedItem;

                rtx = new LanraVia.Db.RouteEx() { Profile = ps };

                List<Profile> profiles = rtx.Navi.GetSupportedProfiles();

                List<String> labels = new List<string>();

                foreach (var profile in profiles)
                {
                    // If the engine's text is E and a profile's text is "E car", the label becomes
                    // "car".
                    labels.Add(profile.ToString().Replace(_pickEngine.SelectedItem?.ToString(), "").Trim());
                }

                _pickProfile.ValueLabels = labels;

                _pickProfile.Values = profiles;

                // Reselects the profile whose flags match the stored one; if none matches, null is
                // passed and nothing stays selected.
                var temp_profile = profiles.FirstOrDefault(a => a.Flags == _p.Flags);

                _pickProfile.SetSelectedItem(temp_profile);
            }
            catch (Exception ex) { Helper.ShowErrorMessage(ex, false, null); }
        }

        /// <summary>
        /// This method will update option checkboxes
        /// </summary>
        private void UpdateMoreOptions()
        {
            var ps = _pickProfile.SelectedItem;

            if (ps == null)
            {
                //Disable more options
                _pickOptions.Visible = false;
                return;
            }

            // Uses the navigator built by the last UpdateProfileList call.
            var options = rtx.Navi.GetSupportedOptions(ps);

            _pickOptions.Values = options;

            // The option box is hidden when the profile offers no options.
            _pickOptions.Visible = (options.Count > 0);

            // Remember former settings 
            if (_p != null)
                _pickOptions.Value = _p.MoreOptions;
        }

        /// <summary>
        /// Updates tooltip and link target of the help button
        /// </summary>
        private void UpdateStaticValues()
        {
            var help = _help;

            help.ToolTip = _pickProfile.SelectedItem?.Hint;

            // The engine's wiki address is kept in Tag for OnHelpClick.
            help.Tag = _pickEngine.SelectedItem?.EngineWiki;
        }

        /// <summary>
        ///  Sets the expander title so it shows parameter infos
        /// </summary>
        private void UpdateExpanderTitle()
        {
            if (_expander == null)
                return;

            Label l = _expander.Header as Label;
            // When expanded the title is plain; when collapsed it also shows the current profile
            // after a separator, read through the Profile getter, which also refreshes _p.
            string p = _expander.Expanded ? AppResources.NaviRoutingOptions : AppResources.NaviRoutingOptions + SJ0.Q903(1692) + Profile?.ToString();
            l.Text = p;
        }
        private void OnHelpClick(object a, EventArgs b)
        {
            // Does nothing when no engine or wiki address was set.
            if (_help.Tag == null)
                return;

            Helper.OpenWiki((string)_help.Tag);
        }

        private void OnExpandedChanged(object a, EventArgs b)
        {
            UpdateExpanderTitle();
        }

        /// <summary>
        /// Last file read through Profile, shared by all instances.
        /// </summary>
        private static String lastrdb = "";
        private static bool _checked = false;
        /// <summary>
        /// Profile last assigned or read; the setter compares against it and the update methods
        /// take its file, flags and options.
        /// </summary>
        private Profile _p;
    }
}
