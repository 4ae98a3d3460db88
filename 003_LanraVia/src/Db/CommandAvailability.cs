namespace LanraVia.Db
{
    public static class CommandAvailability
    {
    }
}
