namespace LanraVia.Db
{
    public enum AccountFunction
    {
        ImportGpx,
        ImportOther
    }
}
