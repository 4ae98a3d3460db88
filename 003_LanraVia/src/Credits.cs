namespace LanraVia
{
    public static class Credits
    {
    }
}
