namespace LanraVia.Db
{
    public class Img32
    {
        public class Image
        {
        }
    }
}
