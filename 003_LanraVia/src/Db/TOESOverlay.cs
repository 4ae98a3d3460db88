namespace LanraVia.Db
{
    public class TOESOverlay
    {
    }
}
