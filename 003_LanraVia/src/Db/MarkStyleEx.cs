namespace LanraVia.Db
{
    public class MarkStyleEx
    {
        public class BreaksStyle
        {
        }

        public class ExtraStyle
        {
        }

        public enum WhichExtra
        {
            Trail,
            Break,
            Direction,
            Dot,
            LabelLines,
            Trp
        }
    }
}
