namespace LanraVia.Db
{
    public class Countries
    {
        public class Country
        {
        }
    }
}
