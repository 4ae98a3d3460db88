namespace LanraVia.Db
{
    public interface ICancelPossible
    {
    }
}
