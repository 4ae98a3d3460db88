namespace LanraVia.Db
{
    public static class TagMappingEx
    {
    }
}
