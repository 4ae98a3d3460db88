namespace LanraVia.Db
{
    public class CoordinateSystemsWPF
    {
        public class Coordinate
        {
        }

        public class Rectangle
        {
        }
    }
}
