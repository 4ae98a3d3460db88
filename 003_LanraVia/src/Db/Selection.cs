namespace LanraVia.Db
{
    public class Selection
    {
    }
}
