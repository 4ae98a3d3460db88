namespace Wj
{
    public static class vb1
    {
    }
}
