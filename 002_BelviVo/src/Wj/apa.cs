namespace Wj
{
    public static class apa
    {
    }
}
