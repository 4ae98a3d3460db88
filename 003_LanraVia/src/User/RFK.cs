namespace LanraVia.User
{
    public static class RFK
    {
    }
}
