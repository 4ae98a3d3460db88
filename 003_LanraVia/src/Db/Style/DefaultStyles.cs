using System.Collections.Generic;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// The styles new marks get: a built-in style for each kind, which the user can replace
    /// (UserStyles, kept in the map settings), and the style of new drawing entities by type.
    /// </summary>
    public class DefaultStyles
    {
        public enum StyleTypes
        {
            Live,
            MyLocation,
            NaviRoute,
            Photo,
            TrackLog,
            TrackLogLine,
            Waypoint,
            markstyle_highlight
        }

        private const int Red = unchecked((int)0xFFE00000);
        private const int Blue = unchecked((int)0xFF0050E0);
        private const int Magenta = unchecked((int)0xFFC000C0);
        private const int Green = unchecked((int)0xFF00A000);
        private const int Yellow = unchecked((int)0xFFFFE000);
        private const int White = unchecked((int)0xFFFFFFFF);
        private const int Black = unchecked((int)0xFF000000);

        private static readonly Dictionary<DrawingEntityType, IMarkStyle> _entityStyles = new Dictionary<DrawingEntityType, IMarkStyle>();

        /// <summary>
        /// The styles the user set, by kind; kinds not in it use the built-in style.
        /// </summary>
        public static Dictionary<StyleTypes, IMarkStyle> UserStyles { get; private set; } = new Dictionary<StyleTypes, IMarkStyle>();

        public static void InitDefaultStyles(Dictionary<StyleTypes, IMarkStyle> a_userStyles)
        {
            UserStyles = a_userStyles ?? new Dictionary<StyleTypes, IMarkStyle>();
        }

        /// <summary>
        /// Drops the styles the user set.
        /// </summary>
        public static void ResetUserStyles()
        {
            UserStyles.Clear();
        }

        /// <summary>
        /// The built-in style of the kind.
        /// </summary>
        private static IMarkStyle BuiltIn(StyleTypes a_type)
        {
            switch (a_type)
            {
                case StyleTypes.Live:
                    return new MarkStyle { Symbol = "dot", Size1 = 100, Size2 = 100, Color1 = Green, Color2 = White };
                case StyleTypes.MyLocation:
                    return new MarkStyle { Symbol = "dot", Size1 = 120, Size2 = 100, Color1 = Blue, Color2 = White };
                case StyleTypes.NaviRoute:
                    return new MarkStyle { Size1 = 60, Size2 = 10, Color1 = Magenta, Color2 = White, Flagstyle = (int)EnumsConsts.eFlagsStyle.ArrowsForward };
                case StyleTypes.Photo:
                    return new MarkStyle { Symbol = "dot", Size1 = 100, Size2 = 100, Color1 = Black, Color2 = White };
                case StyleTypes.TrackLog:
                case StyleTypes.TrackLogLine:
                    return new MarkStyle { Size1 = 30, Size2 = 0, Color1 = Blue };
                case StyleTypes.markstyle_highlight:
                    return new MarkStyle { Symbol = "dot", Size1 = 150, Size2 = 20, Color1 = Yellow, Color2 = Black };
                default:
                    return new MarkStyle { Symbol = "dot", Size1 = 100, Size2 = 100, Color1 = Red, Color2 = White };
            }
        }

        public static IMarkStyle GetDefaultStyle(StyleTypes a_type)
        {
            return UserStyles.TryGetValue(a_type, out IMarkStyle style) && style != null ? style : BuiltIn(a_type);
        }

        /// <summary>
        /// The kind of default style of a mark.
        /// </summary>
        public static StyleTypes TypeOf(IMark a_mark)
        {
            switch (a_mark)
            {
                case Route _:
                    return StyleTypes.NaviRoute;
                case Track _:
                    return StyleTypes.TrackLogLine;
                case Photo _:
                    return StyleTypes.Photo;
                case Waypoint w when w.IsSharedLocation:
                    return StyleTypes.Live;
                default:
                    return StyleTypes.Waypoint;
            }
        }

        public static void ApplyDefaultStyle(StyleTypes a_type, IMarkStyle a_style)
        {
            if (a_style != null)
                GetDefaultStyle(a_type).CopyStyleToStyle(a_style);
        }

        public static void ApplyDefaultStyle(StyleTypes a_type, IMarkEx a_markex)
        {
            ApplyDefaultStyle(a_type, a_markex?.Mark as IMarkStyle);
        }

        /// <summary>
        /// Gives the mark the default style of its kind.
        /// </summary>
        public static void ApplyDefaultStyle(IMark a_mark)
        {
            if (a_mark is IMarkStyle)
                ApplyDefaultStyle(TypeOf(a_mark), a_mark as IMarkStyle);
        }

        /// <summary>
        /// The style of the mark becomes the default style of the kind.
        /// </summary>
        public static void ChangeDefaultStyle(StyleTypes a_type, IMark a_mark)
        {
            if (a_mark is IMarkStyle style)
                UserStyles[a_type] = new MarkStyle(style) { MarkStyleEx = null };
        }

        /// <summary>
        /// A mark of the kind with the default style, to edit the default style with.
        /// </summary>
        public static IMark CreateMark(StyleTypes a_type)
        {
            IMark mark;
            switch (a_type)
            {
                case StyleTypes.NaviRoute:
                    mark = new Route { Name = a_type.ToString() };
                    break;
                case StyleTypes.TrackLog:
                case StyleTypes.TrackLogLine:
                    mark = new Track { Name = a_type.ToString() };
                    break;
                default:
                    mark = new Waypoint { Name = a_type.ToString() };
                    break;
            }
            ApplyDefaultStyle(a_type, (IMarkStyle)mark);
            return mark;
        }

        /// <summary>
        /// The style new drawing entities of the type get.
        /// </summary>
        public static IMarkStyle GetDefaultStyle(DrawingEntityType a_type)
        {
            if (_entityStyles.TryGetValue(a_type, out IMarkStyle style))
                return style;
            switch (a_type)
            {
                case DrawingEntityType.Polygon:
                case DrawingEntityType.Rectangle:
                case DrawingEntityType.Circle:
                case DrawingEntityType.ELLIPSE:
                    return new MarkStyle { Size1 = 20, Color1 = unchecked((int)0x40E00000), Color2 = Red };
                case DrawingEntityType.Text:
                    return new MarkStyle { Size1 = 100, Size2 = 100, Color1 = Black, Color2 = White };
                case DrawingEntityType.Point:
                case DrawingEntityType.Marker:
                case DrawingEntityType.Icon:
                    return new MarkStyle { Symbol = "dot", Size1 = 100, Size2 = 100, Color1 = Red, Color2 = White };
                default:
                    return new MarkStyle { Size1 = 30, Color1 = Red };
            }
        }

        public static void SetDefaultStyle(DrawingEntityType a_type, IMarkStyle a_style)
        {
            if (a_style != null)
                _entityStyles[a_type] = new MarkStyle(a_style);
        }
    }
}
