namespace BelviVo.UI
{
    public static class App
    {
    }
}
