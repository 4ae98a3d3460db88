namespace LanraVia.Db
{
    public class PhotoImage
    {
    }
}
