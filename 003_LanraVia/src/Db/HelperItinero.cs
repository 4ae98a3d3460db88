namespace LanraVia.Db
{
    public enum HelperItinero
    {
        CreateItineroNavi
    }
}
