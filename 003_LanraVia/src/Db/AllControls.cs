namespace LanraVia.Db
{
    public class AllControls
    {
    }
}
