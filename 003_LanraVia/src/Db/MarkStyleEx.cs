using System.Collections.Generic;
using Newtonsoft.Json;
using LanraVia.Db.Statistic;

namespace LanraVia.Db
{
    /// <summary>
    /// The extra styles of a line mark (trail, breaks, direction arrows, trackpoint dots, label
    /// lines) and what its label shows. A mark keeps it as JSON in one text column.
    /// </summary>
    public class MarkStyleEx
    {
        /// <summary>
        /// The bits of IMarkStyle.Flagstyle that switch the extra styles on.
        /// </summary>
        public enum StyleFlag
        {
            DirArrows = EnumsConsts.eFlagsStyle.ArrowsForward,
            ShowTPBreaks = EnumsConsts.eFlagsStyle.Breaks,
            ShowTPDots = EnumsConsts.eFlagsStyle.WayPoints
        }

        /// <summary>
        /// An extra style: how one extra part of a line is drawn.
        /// </summary>
        public class ExtraStyle
        {
            public MarkStyle MarkStyle { get; set; } = new MarkStyle();

            public virtual ExtraStyle Clone()
            {
                var result = (ExtraStyle)MemberwiseClone();
                result.MarkStyle = new MarkStyle(MarkStyle);
                return result;
            }
        }

        /// <summary>
        /// The style of breaks: a pause of at least Duration (at most DurationMax, 0 = no limit)
        /// in Unit is drawn as a break.
        /// </summary>
        public class BreaksStyle : ExtraStyle
        {
            public int Duration { get; set; }
            public int DurationMax { get; set; }
            /// <summary>
            /// The unit of the durations: 0 minutes, 1 hours, 2 days.
            /// </summary>
            public int Unit { get; set; }

            private int Minutes(int a_duration) => a_duration * (Unit == 2 ? 1440 : Unit == 1 ? 60 : 1);

            [JsonIgnore]
            public int DurationMinutesMin => Minutes(Duration);

            [JsonIgnore]
            public int DurationMinutesMax => Minutes(DurationMax);
        }

        public enum WhichExtra
        {
            Trail,
            Break,
            Breaks = Break,
            Direction,
            Dot,
            LabelLines,
            Trp
        }

        public bool LabelStatsShow { get; set; }
        public EnumsConsts.eStatisticFlags LabelStatsFlags { get; set; }
        public Dictionary<WhichExtra, ExtraStyle> Extras { get; set; } = new Dictionary<WhichExtra, ExtraStyle>();
        public Dictionary<WhichExtra, BreaksStyle> BreaksExtras { get; set; } = new Dictionary<WhichExtra, BreaksStyle>();

        /// <summary>
        /// The extra style, made on first use; trail and breaks have a BreaksStyle.
        /// </summary>
        public ExtraStyle GetExtraStyle(WhichExtra a_which)
        {
            if (a_which == WhichExtra.Trail || a_which == WhichExtra.Break)
            {
                if (!BreaksExtras.TryGetValue(a_which, out BreaksStyle breaks))
                    BreaksExtras[a_which] = breaks = new BreaksStyle();
                return breaks;
            }
            if (!Extras.TryGetValue(a_which, out ExtraStyle extra))
                Extras[a_which] = extra = new ExtraStyle();
            return extra;
        }

        /// <summary>
        /// The style of an extra part of a line: the extra style, with the line's symbol and
        /// colours where the extra style has none.
        /// </summary>
        public IMarkStyle GetExtraStyle(IMarkStyle a_line, WhichExtra a_which)
        {
            var result = new MarkStyle(GetExtraStyle(a_which).MarkStyle);
            if (a_line == null)
                return result;
            if (string.IsNullOrEmpty(result.Symbol))
                result.Symbol = a_line.Symbol;
            if (result.Color1 == 0)
                result.Color1 = a_line.Color1;
            if (result.Color2 == 0)
                result.Color2 = a_line.Color2;
            if (result.Size1 == 0)
                result.Size1 = a_line.Size1;
            return result;
        }

        /// <summary>
        /// The style of the direction arrows of a line.
        /// </summary>
        public IMarkStyle GetExtraStyle(IMarkStyle a_line)
        {
            return GetExtraStyle(a_line, WhichExtra.Direction);
        }

        public static MarkStyleEx Parse(string a_text)
        {
            if (string.IsNullOrEmpty(a_text))
                return new MarkStyleEx();
            return JsonConvert.DeserializeObject<MarkStyleEx>(a_text) ?? new MarkStyleEx();
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
