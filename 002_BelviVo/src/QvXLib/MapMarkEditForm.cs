namespace QvXLib
{
    public static class MapMarkEditForm
    {
    }
}
