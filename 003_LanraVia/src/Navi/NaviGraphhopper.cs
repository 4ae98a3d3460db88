namespace LanraVia.Navi
{
    public static class NaviGraphhopper
    {
    }
}
