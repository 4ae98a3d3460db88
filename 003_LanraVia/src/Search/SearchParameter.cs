using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Portal;

namespace LanraVia.Search
{
    /// <summary>
    /// What to search for, where, with which filter and text, what the search dialog offers
    /// and shows, and the presets of the program's searches.
    /// </summary>
    public class SearchParameter
    {
        [Flags]
        public enum eFilter
        {
            Default = 0,
            BestPlacesInView = 1 << 0,
            Linestring = 1 << 1,
            ProjectedLocation = 1 << 2,
            Deleted = 1 << 3
        }

        public enum eSearchResult
        {
            Found,
            NotFound,
            NeedSecondTry
        }

        [Flags]
        public enum eWhat
        {
            None = 0,
            Places = 1 << 0,
            MyData = 1 << 1,
            TourenDownload = 1 << 2,
            MyTouren = 1 << 3,
            Touren = 1 << 4
        }

        [Flags]
        public enum eWhere
        {
            None = 0,
            CurrentDatabase = 1 << 0,
            CurrentTable = 1 << 1,
            Connection = 1 << 2,
            CurrentMap = 1 << 3,
            Database = 1 << 4,
            Folder = 1 << 5,
            Portal = 1 << 6,
            Root = 1 << 7,
            SearchFromOffice = 1 << 8,
            SearchFromWww = 1 << 9,
            Selection = 1 << 10
        }

        public enum eResultColumns
        {
            Name,
            Info,
            Location,
            DistanceToMap,
            Zoom,
            DateDeleted,
            Source
        }

        public eWhat What { get; set; } = eWhat.Places;

        public eWhere Where { get; set; } = eWhere.Portal;

        public eFilter Filter { get; set; }

        public Category Category { get; set; }

        public Category Category2 { get; set; }

        public string TextToSearch { get; set; }

        /// <summary>
        /// Radius around the map centre; 0 for no limit.
        /// </summary>
        public float RadiusMeter { get; set; }

        /// <summary>
        /// The search to run when this one needs a second try.
        /// </summary>
        public SearchParameter SecondTry { get; set; }

        /// <summary>
        /// The user of a tour portal.
        /// </summary>
        public string PortalUser { get; set; }

        /// <summary>
        /// The mark to select among the results.
        /// </summary>
        public IMarkEx SelectInResults { get; set; }

        public bool AutoRun { get; set; }

        public string Hint { get; set; }

        public List<eResultColumns> ResultColumns { get; set; } = new List<eResultColumns> { eResultColumns.Name, eResultColumns.Info, eResultColumns.DistanceToMap };

        /// <summary>
        /// The result column that takes the free width.
        /// </summary>
        public int FillColumn { get; set; } = 1;

        public bool IsLocalMarks => What.HasFlag(eWhat.MyData) || What.HasFlag(eWhat.MyTouren);

        public List<eWhat> WhatPickerOptions { get; set; } = new List<eWhat> { eWhat.Places, eWhat.MyData };

        public bool WhatPickerOptionsVisible { get; set; } = true;

        public List<eWhere> WherePickerOptions => GetWhere(What);

        public bool WherePickerOptionsVisible { get; set; } = true;

        public List<eFilter> FilterPickerOptions => GetFilter(What);

        public bool FilterPickerOptionsVisible { get; set; } = true;

        public bool TextToSearchVisible { get; set; } = true;

        /// <summary>
        /// Places are searched online, then in the user's data.
        /// </summary>
        public static SearchParameter PlacesSmartSearch => new SearchParameter
        {
            What = eWhat.Places,
            Where = eWhere.Portal,
            SecondTry = MyDataSmartSearch,
            ResultColumns = new List<eResultColumns> { eResultColumns.Name, eResultColumns.Info, eResultColumns.DistanceToMap, eResultColumns.Source },
        };

        /// <summary>
        /// The user's marks in the open databases.
        /// </summary>
        public static SearchParameter MyDataSmartSearch => new SearchParameter
        {
            What = eWhat.MyData,
            Where = eWhere.Database,
            ResultColumns = new List<eResultColumns> { eResultColumns.Name, eResultColumns.Info, eResultColumns.Location, eResultColumns.DistanceToMap },
        };

        /// <summary>
        /// A search box alone: places, without pickers.
        /// </summary>
        public static SearchParameter JustSmart
        {
            get
            {
                var p = PlacesSmartSearch;
                p.WhatPickerOptionsVisible = false;
                p.WherePickerOptionsVisible = false;
                p.FilterPickerOptionsVisible = false;
                return p;
            }
        }

        /// <summary>
        /// The deleted marks of the databases (the trash bin), listed at once.
        /// </summary>
        public static SearchParameter DeletedItems => new SearchParameter
        {
            What = eWhat.MyData,
            Where = eWhere.Database,
            Filter = eFilter.Deleted,
            AutoRun = true,
            TextToSearchVisible = false,
            WhatPickerOptionsVisible = false,
            WherePickerOptionsVisible = false,
            FilterPickerOptionsVisible = false,
            ResultColumns = new List<eResultColumns> { eResultColumns.Name, eResultColumns.DateDeleted, eResultColumns.Source },
        };

        /// <summary>
        /// Tours of the tour portal.
        /// </summary>
        public static SearchParameter Tours => new SearchParameter
        {
            What = eWhat.TourenDownload,
            Where = eWhere.Portal,
            WhatPickerOptions = new List<eWhat> { eWhat.TourenDownload, eWhat.MyTouren },
            ResultColumns = new List<eResultColumns> { eResultColumns.Name, eResultColumns.Info, eResultColumns.DistanceToMap },
        };

        /// <summary>
        /// The marks of the current map area, searched while the map moves.
        /// </summary>
        public static SearchParameter AutoMap => new SearchParameter
        {
            What = eWhat.MyData,
            Where = eWhere.CurrentMap,
            Filter = eFilter.BestPlacesInView,
            AutoRun = true,
            TextToSearchVisible = false,
        };

        /// <summary>
        /// Where one can search for the things.
        /// </summary>
        public static List<eWhere> GetWhere(eWhat what)
        {
            if (what.HasFlag(eWhat.MyData) || what.HasFlag(eWhat.MyTouren))
                return new List<eWhere> { eWhere.CurrentMap, eWhere.CurrentDatabase, eWhere.Database, eWhere.Selection };
            if (what.HasFlag(eWhat.Places) || what.HasFlag(eWhat.Touren) || what.HasFlag(eWhat.TourenDownload))
                return new List<eWhere> { eWhere.Portal, eWhere.SearchFromWww, eWhere.SearchFromOffice };
            return new List<eWhere>();
        }

        /// <summary>
        /// The filters that apply to the things.
        /// </summary>
        public static List<eFilter> GetFilter(eWhat what)
        {
            if (what.HasFlag(eWhat.MyData) || what.HasFlag(eWhat.MyTouren))
                return new List<eFilter> { eFilter.Default, eFilter.Linestring, eFilter.ProjectedLocation };
            if (what.HasFlag(eWhat.Places))
                return new List<eFilter> { eFilter.Default, eFilter.BestPlacesInView };
            return new List<eFilter>();
        }

        /// <summary>
        /// The online portals by the source they serve, as the program registers them.
        /// </summary>
        public static Dictionary<eWhere, IOnlinePortal> OnlinePortals { get; } = new Dictionary<eWhere, IOnlinePortal>();

        /// <summary>
        /// The portal registered for the source; null when there is none.
        /// </summary>
        public static IOnlinePortal GetIOnlinePortal(eWhere where)
        {
            return OnlinePortals.TryGetValue(where, out IOnlinePortal portal) ? portal : null;
        }
    }
}
