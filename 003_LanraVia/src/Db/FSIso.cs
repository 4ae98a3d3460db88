namespace LanraVia.Db
{
    public class FSIso
    {
    }
}
