using System;

namespace LanraVia.Search
{
    public class SearchParameter
    {
        public enum eFilter
        {
            BestPlacesInView,
            Linestring,
            ProjectedLocation,
            Default
        }

        public enum eSearchResult
        {
            NeedSecondTry
        }

        public enum eWhat
        {
            Places,
            MyData,
            None,
            TourenDownload,
            MyTouren,
            Touren
        }

        [Flags]
        public enum eWhere
        {
            CurrentDatabase = 1 << 0,
            CurrentTable = 1 << 1,
            None = 0,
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
    }
}
