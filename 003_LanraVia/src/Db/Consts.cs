namespace LanraVia.Db
{
    public static class Consts
    {
    }
}
