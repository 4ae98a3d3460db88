namespace LanraVia.Db
{
    public static class Qlikscripte
    {
    }
}
