/*
 * Stores search preferences: the search parameter, the scope and filter for automatic map search,
 * the database and field filters, the region, the radius, the character count for auto start and
 * the history list. It also builds Eto.Forms controls that edit some of these values. Each builder
 * passes this instance to the control it creates, so the control holds a reference to this object
 * rather than to a copy.
 */
namespace BelviVo.Settings
{
    using LanraVia.Portal;
    using System.Collections.Generic;
    using LanraVia;
    using LanraVia.Localization;
    using LanraVia.Search;
    using BelviVo.Settings.Controls;

    public class SearchSettings
    {
        private SearchParameter parameter;
        private SearchParameter.eWhere autoMapWhere;
        private SearchParameter.eFilter autoMapFilter;
        /// <summary>
        /// This is a public field, not a property, and the constructor sets it to true.
        /// </summary>
        public bool UseAppSettings;
        private eSearchInWhichDbsMappage findDbFilterMappage;
        private eSearchInWhichDbs findDbFilter;
        private eSearchDbFieldsFlags searchDbFlags;
        /// <summary>
        /// The constructor does not set this field, so a new instance starts at the enum's zero
        /// value.
        /// </summary>
        private eSearchRegion findRegionFilterMap;
        private int findRadiusMeter;
        private int autoStartSearchCharacters;
        private List<string> searchHistory;

        public SearchParameter Parameter
        {
            get
            {
                return this.parameter;
            }

            set
            {
                this.parameter = value;
            }
        }

        public SearchParameter.eWhere AutoMapWhere
        {
            get
            {
                return this.autoMapWhere;
            }

            set
            {
                this.autoMapWhere = value;
            }
        }

        public SearchParameter.eFilter AutoMapFilter
        {
            get
            {
                return this.autoMapFilter;
            }

            set
            {
                this.autoMapFilter = value;
            }
        }

        public eSearchInWhichDbsMappage FindDbFilterMappage
        {
            get
            {
                return this.findDbFilterMappage;
            }

            set
            {
                this.findDbFilterMappage = value;
            }
        }

        public eSearchInWhichDbs FindDbFilter
        {
            get
            {
                return this.findDbFilter;
            }

            set
            {
                this.findDbFilter = value;
            }
        }

        public eSearchDbFieldsFlags SearchDbFlags
        {
            get
            {
                return this.searchDbFlags;
            }

            set
            {
                this.searchDbFlags = value;
            }
        }

        public eSearchRegion FindRegionFilterMap
        {
            get
            {
                return this.findRegionFilterMap;
            }

            set
            {
                this.findRegionFilterMap = value;
            }
        }

        public int FindRadiusMeter
        {
            get
            {
                return this.findRadiusMeter;
            }

            set
            {
                this.findRadiusMeter = value;
            }
        }

        public int AutoStartSearchCharacters
        {
            get
            {
                return this.autoStartSearchCharacters;
            }

            set
            {
                this.autoStartSearchCharacters = value;
            }
        }

        public List<string> SearchHistory
        {
            get
            {
                return this.searchHistory;
            }

            set
            {
                this.searchHistory = value;
            }
        }

        /// <summary>
        /// Builds an int numeric control that holds this object; both strings come from Q903, and
        /// the remaining arguments are zeros and false.
        /// </summary>
        public Eto.Forms.Control PSj()
        {
            return new NumericSettingControl<int>(Wj.SJ0.Q903(134532), this, Wj.SJ0.Q903(137868), 0, 0, 0, false);
        }

        /// <summary>
        /// Builds a stepper control that holds this object, passing 0, then 9999, then 1 among its
        /// numeric arguments; NumericStepperSettingControl decides how they are used.
        /// </summary>
        public Eto.Forms.Control qSu()
        {
            return new NumericStepperSettingControl(Wj.SJ0.Q903(137902), this, (string)Wj.SJ0.Q903(137964), 0, 9999, 0, 1, 0, 0, 0);
        }

        /// <summary>
        /// The value list and the label list are paired by position: titel, cat and docs match the
        /// first Q903 string, Properties, and a label joined from Name, a Q903 string and
        /// Properties. Adding a value therefore needs a label at the same index.
        /// </summary>
        public Eto.Forms.Control qSO()
        {
            return new EnumSettingGroupboxControl<eSearchDbFieldsFlags>((string)AppResources.FindWhichFields, this, Wj.SJ0.Q903(138018), new List<eSearchDbFieldsFlags>() { eSearchDbFieldsFlags.titel, eSearchDbFieldsFlags.cat, eSearchDbFieldsFlags.docs }, new List<string>() { (string)Wj.SJ0.Q903(8338), AppResources.Properties, string.Concat((string)AppResources.Name, (string)Wj.SJ0.Q903(8200), (string)AppResources.Properties) }, null, Eto.Forms.Orientation.Vertical, null);
        }

        /// <summary>
        /// Offers four scopes, each paired by index with its label; only the third label, for
        /// Loaded, comes from Q903 instead of AppResources.
        /// </summary>
        public Eto.Forms.Control ySq()
        {
            return new EnumSettingGroupboxControl<eSearchInWhichDbsMappage>((string)AppResources.FindWhere, this, (string)Wj.SJ0.Q903(138048), new List<eSearchInWhichDbsMappage>() { eSearchInWhichDbsMappage.All, eSearchInWhichDbsMappage.Databases, eSearchInWhichDbsMappage.Loaded, eSearchInWhichDbsMappage.CurrentMap }, new List<string>() { (string)AppResources.TextAll, (string)AppResources.DatabasesText, (string)Wj.SJ0.Q903(138090), (string)AppResources.CurrentMap }, null, Eto.Forms.Orientation.Vertical, null);
        }

        /// <summary>
        /// Both the group caption and its second string come from Q903. The four regions pair in
        /// order with the four FindArea labels, so CurrentMap shows FindAreaMapdetail and
        /// LocalWithRadius shows FindAreaCursor.
        /// </summary>
        public Eto.Forms.Control pSY()
        {
            return new EnumSettingGroupboxControl<eSearchRegion>((string)Wj.SJ0.Q903(138114), this, (string)Wj.SJ0.Q903(138130), new List<eSearchRegion>() { eSearchRegion.CurrentMap, eSearchRegion.LocalWithRadius, eSearchRegion.LocalInMap, eSearchRegion.World }, new List<string>() { (string)AppResources.FindAreaMapdetail, (string)AppResources.FindAreaCursor, AppResources.FindAreaLocation, AppResources.FindAreaWorld }, null, Eto.Forms.Orientation.Vertical, null);
        }

        public SearchSettings()
        {
            // Creating the parameter here means Parameter is not null right after construction.
            this.parameter = new SearchParameter();
            this.autoMapWhere = SearchParameter.eWhere.CurrentMap;
            this.autoMapFilter = SearchParameter.eFilter.Default;
            this.UseAppSettings = true;
            this.findDbFilterMappage = eSearchInWhichDbsMappage.All;
            this.findDbFilter = eSearchInWhichDbs.Default;
            this.searchDbFlags = eSearchDbFieldsFlags.titel;
            // The digit separator only aids reading; the stored value is 50000.
            this.findRadiusMeter = 50_000;
            this.autoStartSearchCharacters = 4;
            // The list starts empty rather than null, so callers can add entries without a null
            // check.
            this.searchHistory = new List<string>();
        }
    }
}
