namespace LanraVia.Navi.Profiles
{
    public enum ShopStatus
    {
        Imported,
        Locked,
        Ordered,
        Payed,
        Storno,
        unknown
    }
}
