namespace LanraVia.Db
{
    public static class Ratings
    {
    }
}
