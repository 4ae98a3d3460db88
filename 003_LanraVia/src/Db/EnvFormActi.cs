namespace LanraVia.Db
{
    public static class EnvFormActi
    {
    }
}
