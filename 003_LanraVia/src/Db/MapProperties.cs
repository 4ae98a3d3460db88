namespace LanraVia.Db
{
    public enum MapProperties
    {
        GarminMapIndex
    }
}
