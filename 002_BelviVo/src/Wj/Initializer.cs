namespace Wj
{
    public static class Initializer
    {
    }
}
