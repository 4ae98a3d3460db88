namespace Wj
{
    public static class I18n
    {
    }
}
