namespace LanraVia.Db
{
    public static class RedistDependentFunctions
    {
    }
}
