namespace SylaNor
{
    public static class ElementInfos
    {
    }
}
