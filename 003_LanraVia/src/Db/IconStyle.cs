namespace LanraVia.Db
{
    public class IconStyle
    {
        public class IconLink
        {
        }
    }
}
