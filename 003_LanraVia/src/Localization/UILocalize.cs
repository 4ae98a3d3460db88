namespace LanraVia.Localization
{
    public static class UILocalize
    {
    }
}
