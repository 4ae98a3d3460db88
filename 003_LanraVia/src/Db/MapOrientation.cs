namespace LanraVia.Db
{
    public enum MapOrientation
    {
        TravelDir,
        User
    }
}
