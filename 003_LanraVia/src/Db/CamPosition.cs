namespace LanraVia.Db
{
    public class CamPosition
    {
    }
}
