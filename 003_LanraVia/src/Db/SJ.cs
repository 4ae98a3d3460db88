namespace LanraVia.Db
{
    public enum SJ
    {
        T
    }
}
