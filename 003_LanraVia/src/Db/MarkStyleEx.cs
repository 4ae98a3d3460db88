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

        public static class WhichExtra
        {
        }
    }
}
