namespace LanraVia.Navi
{
    public static class NaviBing
    {
    }
}
