namespace LanraVia.Db
{
    public class Vmi
    {
        public class DoublePoint
        {
        }

        public class DoubleRect
        {
        }

        public class IntPoint
        {
        }

        public class IntRect
        {
        }
    }
}
