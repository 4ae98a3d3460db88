namespace Galtevio
{
    public static class Y6d
    {
    }
}
