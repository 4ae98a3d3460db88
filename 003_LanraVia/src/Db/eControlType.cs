namespace LanraVia.Db
{
    public enum eControlType
    {
        PropertyGridOnly
    }
}
