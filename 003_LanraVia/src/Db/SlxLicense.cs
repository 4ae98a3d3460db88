namespace LanraVia.Db
{
    public class SlxLicense
    {
    }
}
